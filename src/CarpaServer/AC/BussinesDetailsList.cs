/*
 * Pages a sales detail report for the current user: the constructor sets the operator and clears
 * the sort order, DoQuery hands the parameters to SaleListReportHelper, and AddSummaryItems asks
 * for a summary of the lttotal column.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.AC
{
    [Serializable()]
    public class BussinesDetailsList : XWDbPagerDataSource
    {
        decimal total = 0;
        public BussinesDetailsList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            queryParams["orderby"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SaleListReportHelper helper = new SaleListReportHelper(dbHelper);
            return helper.DoQuery(queryParams, out total);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            var table = this.QueryCache;
            if(table != null)
                foreach(DataRow row in table.Rows)
                {
                    // Adds each cached row's lttotal onto total; when no query result is cached
                    // the loop is skipped and only the summary item is added.
                    total += Convert.ToDecimal(row["lttotal"]);
                }
            items.Add("lttotal");
        }
    }
}
