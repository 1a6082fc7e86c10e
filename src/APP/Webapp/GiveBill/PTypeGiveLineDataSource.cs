/*
 * Pager data source for a product give-line query. The constructor sets operator, zero-row and
 * sort values in the page parameters, and DoQuery passes them to a stored procedure. Quantity and
 * cost columns are registered for the summary row.
 */
using System;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Framework.Ajax;
using System.Data;
namespace CarpaServer.GiveBill
{
    [Serializable]
    public class PTypeGiveLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public PTypeGiveLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These four keys are written after the caller's parameters are stored, so they
            // replace whatever the page sent.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["showZero"] = "0";
            queryParams["SortField"] = "p.usercode";
            queryParams["SortType"] = "0";
            AppUtils.setDefaultValue(queryParams, "ptypeid", "00000");
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeGiveLine", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
