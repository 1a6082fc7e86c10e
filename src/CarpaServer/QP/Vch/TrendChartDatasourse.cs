/*
 * Builds a one-series trend chart from the QP_Web_BuyPriceAnalysisChart procedure. The constructor
 * stores the page parameters and calls DoRefresh at once, so the chart holds data as soon as it is
 * created. DoRefresh runs the query, clears old items and adds a single item named 趋势分析, and
 * FillChartItem fills that item with the rows. SetChartParams does nothing.
 */
using Carpa.Web.Script;
using CarpaServer.Utils;
using System;

namespace CarpaServer.QP.Vch
{
	[Serializable]
    public class TrendChartDatasourse : ChartDataSource, IChartParamsInit
    {
		public TrendChartDatasourse(IHashObject pageParams)
            : base(true)
		{
            queryParams = pageParams;
			DoRefresh();
		}

		public void SetChartParams(ChartParams chartParams)
		{
		}

        protected override void DoRefresh()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                //参数
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
                dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
                dbHelper.AddParameter("@ptype", queryParams["ptypeid"]);
                dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
                // When isap is absent, 0 is sent.
                dbHelper.AddParameter("@isap", queryParams.ContainsKey("isap") ? queryParams["isap"] : 0);

                var dataTable = dbHelper.ExecuteProcedure("QP_Web_BuyPriceAnalysisChart");
                // Clearing first means a repeated refresh replaces the single series instead of
                // adding another.
                this.ClearItems();//先给清空
                FillChartItem(this.AddItem("趋势分析"), dataTable);
            }
        }

		public void FillChartItem(ChartItem chartItem, System.Data.DataTable dt)
        {	
			foreach (System.Data.DataRow row in dt.Rows)
			{
				// The x value is the bill date as a short date string in the current culture.
				var shortDate = Convert.ToDateTime(row["billdate"]).ToShortDateString();
                // Each row gives one point. When optype is 数量 the y value is qty, and any other
                // optype plots discountprice.
                if (queryParams["optype"].ToString() == "数量")
                {
                    chartItem.AddCoordinate(shortDate, Convert.ToDecimal(row["qty"]));
                }
                else
                {
                    chartItem.AddCoordinate(shortDate, Convert.ToDecimal(row["discountprice"]));
                }
			}
		}
    }
}
