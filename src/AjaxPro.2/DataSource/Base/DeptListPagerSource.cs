/*
 * Pages the department list by keeping the caller's parameter map, fixing a few keys in it, and
 * passing it to BaseUtils.SelE on each query.
 */
#region using

using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using System;

#endregion

namespace CarpaServer.Base
{
    [Serializable]
    public class DeptListPagerSource : XWDbPagerDataSource
    {
        public DeptListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any caller value under these keys, in the caller's own map.
            queryParams["ifDeleted"] = 0;
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["DbName"] = "DepartMent";

        }
        
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return BaseUtils.SelE(queryParams);
            
        }
    }
}
