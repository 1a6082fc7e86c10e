/*
 * Paged data source that runs the Web_BatchDeletePtypeSelector stored procedure with the caller's
 * page parameters plus the current user's id.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using CarpaServer.DBUtility;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class BatchDeletePtypeInfoDs : XWDbPagerDataSource
    {
        public BatchDeletePtypeInfoDs(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any caller-supplied operatorid with the logged-in user.
            queryParams["operatorid"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_BatchDeletePtypeSelector", queryParams);
        }
    }
}
