/*
 * Pages stock-move rows by running a stored procedure on the caller's page parameters plus the
 * current user's ID. AddSummaryItems names seven result columns for summary totals.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Basic;
using Carpa.Web;
using Carpa.XiWa;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StypeMoveDataSource : XWDbPagerDataSource
    {
        public StypeMoveDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is shared, not copied, so the next line changes it
            // too.
            this.queryParams = pageParams;
            // Overwrites any OperatorId the caller sent, so the procedure always receives the
            // logged-in user's ID.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_StypeMoveQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sendqty");
            items.Add("sendtotal");
            items.Add("recqty");
            items.Add("rectotal");
            items.Add("missqty");
            items.Add("misstotal");
            items.Add("GoodsCostTotal");
        }
    }
}
