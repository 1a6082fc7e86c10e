/*
 * Paged selector source that passes filter, flag, stypeid and operatorid to the
 * Web_RsCommissionSelector stored procedure, in that positional order.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;
using API.Method;


namespace CarpaServer.ReportSelectorBase
{
    [ Serializable]
    public class RsCommissionSelectorDs: XWDbPagerDataSource
    {
        public RsCommissionSelectorDs( IHashObject pageParams): base(UserInfo.ConnectionString) {
            queryParams = pageParams;
            // operatorid always comes from the signed-in user and replaces any value in
            // pageParams.
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper) {
            return dbHelper.ExecuteProcedure("Web_RsCommissionSelector",queryParams["filter"],queryParams["flag"],queryParams["stypeid"],queryParams["operatorid"]);
        }

    }
}
