/*
 * Supplies a paged list of purchase lines for one ptypeid through a stored procedure, and adds
 * summary totals for four columns. Apart from ptypeid, the constructor overwrites every key it
 * sets, so caller values for those keys are replaced by the current user and fixed settings.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.Web.Utils;
using Carpa.XiWa.Script;

namespace CarpaServer.Buy
{
    [Serializable]
    public class PtypeItemBuySearchServiceDataSource : XWDbPagerDataSource
    {
        public PtypeItemBuySearchServiceDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = PageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams["QueryType"] = "buy";
            // The three text filters are fixed to "%" whatever the caller sent.
            this.queryParams["usercode"] = "%";
            this.queryParams["fullname"] = "%";
            this.queryParams["itemname"] = "%";
            this.queryParams["ptypeid"] = this.queryParams["ptypeid"];
            // Paging is fixed to the first page of 14 rows.
            this.queryParams["pagesize"] = 14;
            this.queryParams["pageno"] = 1;
            this.queryParams["nozero"] = 0;
            this.queryParams["unitvalue"] = 3;

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper created here is disposed once the procedure's table has been returned.
            using (AppUtils.CreateDbHelper())
            {
                DataTable result = AppUtilsFunction.ExecuteProcedure("Web_QueryPtypeItemSaleBuyLine", queryParams);
                return result;
            }
        }

        /// <summary>
        /// These four result columns get totals in the pager's summary row.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("nqty");
            items.Add("total");
            items.Add("taxtotal");
        }
    }
}
