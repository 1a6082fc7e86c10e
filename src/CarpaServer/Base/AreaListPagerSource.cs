/*
 * Pager data source that adds a fixed filter, the current user's ID and a table name to the
 * caller's parameters, then returns BaseUtils.SelE's table for each query.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.Base
{
    [Serializable]
    public class AreaListPagerSource : XWDbPagerDataSource
    {
        public AreaListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is shared, not copied, so the keys set below overwrite
            // same-named values it held.
            queryParams = pageParams;   
                 queryParams["ifDeleted"]=0;
             queryParams["chvOperatorID"]=UserInfo.UserID;
             queryParams["DbName"]="AreaType";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return BaseUtils.SelE(queryParams);
        }
    }
}
