/*
 * Serves a paged sale-order detail query. The constructor binds the pager to the current user's
 * connection string and keeps the caller's filter values. DoQuery passes those values to a stored
 * procedure, and AddSummaryItems names the result columns reported as summaries.
 */
using System;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Sale
{
    [Serializable]
    public class MyXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        /// <summary>
        /// queryParams should carry every filter key that DoQuery reads, from startdate through
        /// ptypecategoryid.
        /// </summary>
        public MyXWDbPagerDataProcessor(IHashObject queryParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = queryParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (AppUtils.CreateDbHelper())
            {
                // Arguments are positional, so their order here, with the user ID first, must
                // match the procedure's parameter list; reordering would send filters to the wrong
                // parameters.
                return dbHelper.ExecuteProcedure("Web_QuerySaleOrderMx",
                    UserInfo.UserID,
                    queryParams["startdate"], queryParams["enddate"], queryParams["stypeid"], queryParams["querytype"], queryParams["ptypeid"], queryParams["dealbtypeid"], queryParams["etypeid"], queryParams["ktypeid"], queryParams["dtypeid"], queryParams["isstop"], queryParams["billtype"],
                    queryParams["ptypecategoryid"]
                );
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Fifteen summary columns in five groups of quantity, total and tax total, the first
            // group without a prefix.
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("fhqty");
            items.Add("fhtotal");
            items.Add("fhtaxtotal");
            items.Add("wfhqty");
            items.Add("wfhtotal");
            items.Add("wfhtaxtotal");
            items.Add("bdhqty");
            items.Add("bdhtotal");
            items.Add("bdhtaxtotal");
            items.Add("yzzqty");
            items.Add("yzztotal");
            items.Add("yzztaxtotal");
        }
    }

}
