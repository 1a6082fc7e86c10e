/*
 * Three report data sources that each keep the page's parameters in queryParams and turn them into
 * query results. The sales chart source runs a stored procedure on construction and on every
 * refresh, then splits the returned rows by FullName into named series. The two paged sources
 * return a table from DoQuery, one from a stored procedure and one through a helper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 销售对比统计图表数据源
    /// </summary>
    [Serializable]
    public class StatSaleInfoFxChartDataSource : ChartDataSource
    {
        public StatSaleInfoFxChartDataSource(IHashObject pageParams)
        {
            this.queryParams = pageParams;
            // DoRefresh reads queryParams, so the assignment above must come first.
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            // Clearing first keeps a refresh from appending a second copy of each series.
            this.ClearItems();
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                DataTable table = helper.ExecuteProcedure("Qp_QuerySaleInfoFxChart",
                    UserInfo.UserID,
                    queryParams["startdate"],
                    queryParams["enddate"],
                    queryParams["dtypeid"],
                    queryParams["stypeid"],
                    queryParams["ntype"]);
                this.FillChartItem(this.AddItem("销售收入合计"),
                    table.Select("FullName='销售收入合计'"));
                // Cost and margin series are added only under this flag; otherwise the chart has
                // just the revenue series.
                if (Limit.LIMIT_CHECKCOSTPRICE)
                {
                    this.FillChartItem(this.AddItem("销售成本合计"),
                        table.Select("FullName='销售成本合计'"));
                    this.FillChartItem(this.AddItem("销售毛利"),
                        table.Select("FullName='销售毛利'"));
                }
            }
        }

        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach( DataRow row in rows )
            {
                chartItem.AddCoordinate(row["NDay"].ToString(), Convert.ToDouble(row["data"]));
            }
        }
    }

    /// <summary>
    /// 月销售明细表数据源
    /// </summary>
    [Serializable]
    public class StatHisSaleInfoDataSource : XWDbPagerDataSource
    {
        public StatHisSaleInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", "");
            // For billtype "301" or "34", btypeid is blanked; for "21", it is kept as a string.
            // Both keys must be present, or ToString throws.
            queryParams["btypeid"] = AppUtils.ListContains("301,34", queryParams["billtype"].ToString())
                ? ""
                : queryParams["btypeid"].ToString();
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The supplied dbHelper is unused; the procedure receives all of queryParams,
            // including the OperatorId set above.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Qp_QueryHisSaleInfo", queryParams));
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("backqty");
            items.Add("total");
            items.Add("taxtotal");
        }

        public DataTable GetResultTable(DataTable dt)
        {
            return dt;
        }
    }

    /// <summary>
    /// 发票查询表数据源
    /// </summary>
    [Serializable]
    public class ApInvoiceReportDataSource : XWDbPagerDataSource
    {
        public ApInvoiceReportDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
             // The query is handed to a helper that uses the pager's own dbHelper.
             ApInvoiceReportDataSourceHelper helper = new ApInvoiceReportDataSourceHelper(dbHelper);
             return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
