/*
 * Pages through POS records by calling the stored procedure Gp_GetPosInfo. The constructor keeps
 * the caller's parameter object and fixes two of its values, and each query binds seven of its
 * entries as procedure parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Printer;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class PosInfoWithParamsPagerSource : XWDbPagerDataSource
    {
        public PosInfoWithParamsPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams becomes the same object the caller passed, so the two assignments below
            // also change the caller's pageParams.
            this.queryParams = pageParams;
            // These are set after the assignment, so they replace any ifDeleted or querytype the
            // caller supplied: deleted flag 0 and query type 1.
            queryParams["ifDeleted"] = 0;
            queryParams["querytype"] = 1;
            
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@ifDeleted", queryParams["ifDeleted"]);
            dbHelper.AddParameter("@querytype", queryParams["querytype"]);
            dbHelper.AddParameter("@usercode", queryParams["usercode"]);
            dbHelper.AddParameter("@fullname", queryParams["fullname"]);
            dbHelper.AddParameter("@kusercode", queryParams["kusercode"]);
            dbHelper.AddParameter("@kfullname", queryParams["kfullname"]);
            dbHelper.AddParameter("@passtype", queryParams["passtype"]);
            return dbHelper.ExecuteProcedure("Gp_GetPosInfo");
        }
    }
}
