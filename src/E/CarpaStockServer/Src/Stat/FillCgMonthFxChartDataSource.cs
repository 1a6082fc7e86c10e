/*
 * Builds month-by-month sales or purchase charts for a product type. All three classes share one
 * flow: the constructor stores the page parameters and calls DoRefresh at once, so the chart is
 * filled as soon as it exists. DoRefresh picks the sale or buy procedure from flag, clears any
 * earlier series and runs the query. It can blank out some months through the sColumns mask, then
 * turns rows into chart points. The first class draws both the "数量" and "金额" series. The second
 * draws only "数量" and the third only "金额", and neither of those two sets OperatorId.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using Carpa;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.WebMethod;
using Carpa.Web.Framework;
using Carpa.Web.Index;

namespace CarpaServer.Stat
{
    [Serializable]
    public class FillCgMonthFxChartDataSource : ChartDataSource
    {
        public FillCgMonthFxChartDataSource(IHashObject pageParams)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            // Chart data is loaded in the constructor, so queryParams must already hold flag and
            // sColumns when the object is created.
            this.DoRefresh();
        }

        protected override void DoRefresh()
        {
            string strProcName = string.Empty;
            // Any flag other than exactly "sale" falls through to the purchase procedure.
            if (queryParams["flag"].ToString() == "sale")
            {
                strProcName = "Web_SalePTypeMonthReportChart";
            }
            else
            {
                strProcName = "Web_BuyPTypeMonthReportChart";
            }
            // Clearing first keeps a repeated refresh from adding a second copy of each series.
            this.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = AppUtilsFunction.ExecuteProcedure(strProcName, queryParams);
                string strColumns = queryParams["sColumns"].ToString();
                // sColumns is a per-row mask that is applied only when its length equals the row
                // count. For example, with 3 rows and "101", row 1 gets sum_qty "0.0000" while
                // rows 0 and 2 keep their values. A mask of any other length is ignored entirely.
                if (strColumns != null && strColumns != "")
                {
                    int len = dt.Rows.Count;
                    if (len == strColumns.Length)
                    {
                        len--;
                        for (int j = len; j >= 0; j--)
                        {
                            if (strColumns.Substring(j, 1) == "0")
                            {
                                dt.Rows[j]["sum_qty"] = "0.0000";
                            }
                        }
                    }
                }
                // Rows are split into series by their FullName value, so both series draw from the
                // single result table.
                this.FillChartItem(this.AddItem("数量"), dt.Select("FullName='数量'"));
                this.FillChartItem(this.AddItem("金额"), dt.Select("FullName='金额'"));
            }
        }

        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                // QueryTime becomes the x label and sum_qty the y value, which is why masked rows
                // still appear as zero points rather than being dropped.
                chartItem.AddCoordinate(row["QueryTime"].ToString(), Convert.ToDouble(row["sum_qty"]));
            }
        }
    }
    [Serializable]
    public class FillCgMonthFxChartDataSource1 : ChartDataSource
    {
        public FillCgMonthFxChartDataSource1(IHashObject pageParams)
        {
            this.queryParams = pageParams;
            this.DoRefresh();
        }

        protected override void DoRefresh()
        {
            string strProcName = string.Empty;
            if (queryParams["flag"].ToString() == "sale")
            {
                strProcName = "Web_SalePTypeMonthReportChart";
            }
            else
            {
                strProcName = "Web_BuyPTypeMonthReportChart";
            }
            this.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // This variant runs the procedure through the local dbHelper rather than
                // AppUtilsFunction.
                DataTable dt = dbHelper.ExecuteProcedure(strProcName, queryParams);
                string strColumns = queryParams["sColumns"].ToString();
                if (strColumns != null && strColumns != "")
                {
                    int len = dt.Rows.Count;
                    if (len == strColumns.Length)
                    {
                        len--;
                        for (int j = len; j >= 0; j--)
                        {
                            if (strColumns.Substring(j, 1) == "0")
                            {
                                dt.Rows[j]["sum_qty"] = "0.0000";
                            }
                        }
                    }
                }
                // Only the quantity series is built here, and "金额" rows are ignored.
                this.FillChartItem(this.AddItem("数量"), dt.Select("FullName='数量'"));
            }
        }

        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                chartItem.AddCoordinate(row["QueryTime"].ToString(), Convert.ToDouble(row["sum_qty"]));
            }
        }
    }
    [Serializable]
    public class FillCgMonthFxChartDataSource2 : ChartDataSource
    {
        public FillCgMonthFxChartDataSource2(IHashObject pageParams)
        {
            this.queryParams = pageParams;
            this.DoRefresh();
        }

        protected override void DoRefresh()
        {
            string strProcName = string.Empty;
            if (queryParams["flag"].ToString() == "sale")
            {
                strProcName = "Web_SalePTypeMonthReportChart";
            }
            else
            {
                strProcName = "Web_BuyPTypeMonthReportChart";
            }
            this.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = dbHelper.ExecuteProcedure(strProcName, queryParams);
                string strColumns = queryParams["sColumns"].ToString();
                if (strColumns != null && strColumns != "")
                {
                    int len = dt.Rows.Count;
                    if (len == strColumns.Length)
                    {
                        len--;
                        for (int j = len; j >= 0; j--)
                        {
                            if (strColumns.Substring(j, 1) == "0")
                            {
                                dt.Rows[j]["sum_qty"] = "0.0000";
                            }
                        }
                    }
                }
                // Only the amount series is built here, but the mask still writes into sum_qty,
                // which is the column plotted.
                this.FillChartItem(this.AddItem("金额"), dt.Select("FullName='金额'"));
            }
        }

        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                chartItem.AddCoordinate(row["QueryTime"].ToString(), Convert.ToDouble(row["sum_qty"]));
            }
        }
    }
}
