/*
 * Serves paged borrow/lend bill draft rows: the constructor keeps the caller's parameters with
 * billnumberid, orderby and filterbill reset, and each DoQuery adds the reporting flag before a
 * helper runs the query; totalqty is summed.
 */
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.LendBorrow
{
    [Serializable]
    public class BorrowLendBillDraftDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public BorrowLendBillDraftDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["billnumberid"] = "0";
            queryParams["orderby"] = "";
            queryParams["filterbill"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set again on every query as 0 or 1, so the helper sees the current reporting mode.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            BorrowLendBillDraftDataSourceHelper helper = new BorrowLendBillDraftDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalqty");
        }
    }
}
