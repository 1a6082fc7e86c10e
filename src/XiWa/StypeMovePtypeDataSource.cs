/*
 * Supplies paged rows by running the Web_StypeMovePtypeDetail stored procedure with the page
 * parameters plus the current user ID, and totals the send, receive and miss quantity and amount
 * columns.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StypeMovePtypeDataSource : XWDbPagerDataSource
    {
        public StypeMovePtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Since queryParams is the caller's own object, this also writes OperatorId into
            // pageParams, replacing any value it held.
            queryParams["OperatorId"] = UserInfo.UserID;
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_StypeMovePtypeDetail", queryParams);
        }
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("sendqty");
            items.Add("sendtotal");
            items.Add("recqty");
            items.Add("rectotal");
            items.Add("missqty");
            items.Add("misstotal");
        }
    }
}
