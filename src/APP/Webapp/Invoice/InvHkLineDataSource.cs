/*
 * Pager data source for an invoice line query. The constructor adds the operator ID, an empty
 * Comment and nType to the page parameters, and DoQuery passes them to a stored procedure. Five
 * money columns are registered for the summary row.
 */
using System;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Framework.Ajax;
using System.Data;
namespace CarpaServer.Invoice
{
    [Serializable]
    public class InvHkLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public InvHkLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["Comment"] = "";
            // nType copies the caller's type value once, at construction, so type must already be
            // present in pageParams.
            queryParams["nType"] = queryParams["type"];
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryInVoiceHkLine", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
            items.Add("preferencemoney");
            items.Add("kptotal");
            items.Add("skptotal");
            items.Add("hktotal");
        }
    }
}
