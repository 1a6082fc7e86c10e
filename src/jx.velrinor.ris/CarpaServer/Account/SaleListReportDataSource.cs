/*
 * Pages a sales report for the current user. The constructor stamps the user's stype and operator
 * IDs into the query parameters, and DoQuery hands them to SaleListReportHelper, which returns the
 * rows and writes a total into the total field. AddSummaryItems then adds each cached row's
 * lttotal to that same field and registers lttotal as a summary column.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.Account
{
    /// <summary>
    /// 句柄联替卡销售单
    /// </summary>
    [Serializable]
    public class SaleListReportDataSource : XWDbPagerDataSource
    {
        private decimal total = 0;
        public SaleListReportDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            // Any sort order the caller passed is replaced by an empty string.
            queryParams["orderby"] = "";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SaleListReportHelper slrh = new SaleListReportHelper(dbHelper);
            DataTable dt = slrh.DoQuery(queryParams, out total);
            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable queryCache = this.QueryCache;
            if (queryCache != null)
            {
                foreach (DataRow row in queryCache.Rows)
                {
                    // Convert.ToDecimal throws on a DBNull cell, so a row with an empty lttotal
                    // stops the summary.
                    this.total += Convert.ToDecimal(row["lttotal"]);
                }
            }
            items.Add("lttotal");
        }
    }
}
