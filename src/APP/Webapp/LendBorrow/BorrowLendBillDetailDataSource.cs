/*
 * Pager data source for lend/borrow bill detail. The constructor resets the bill, ordering and
 * filter keys, and each query is delegated to a helper built on the given DbHelper. One quantity
 * column is registered for the summary row.
 */
using System;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Framework.Ajax;
using System.Data;
namespace CarpaServer.LendBorrow
{
    [Serializable]
    public class BorrowLendBillDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public BorrowLendBillDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["billnumberid"] = "0";
            this.queryParams["orderby"] = "";
            this.queryParams["filterbill"] = "";
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // IsReporting is set on every query rather than in the constructor, so the helper sees
            // the current state as 0 or 1.
            this.queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            // A new helper is created for each call, around the dbHelper passed to that call.
            CarpaServer.LendBorrow.BorrowLendBillDetailDataSourceHelper helper = new BorrowLendBillDetailDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalqtys");
        }


    }
}
