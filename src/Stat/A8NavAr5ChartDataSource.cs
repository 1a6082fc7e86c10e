/*
 * Supplies one pie chart series from a stored procedure chosen by navigation query info 2, run
 * with the page parameters. The constructor fills the chart at once, and each refresh clears the
 * old items and adds one chart item with a point for each returned row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.NavUrl;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 公用饼图页面功能数据源
    /// </summary>
    [Serializable]
    public class A8NavAr5ChartDataSource : ChartDataSource, IChartParamsInit
    {
        public A8NavAr5ChartDataSource(IHashObject pageParams)
            : base(true)
        {
            this.queryParams = pageParams;
            // Calling DoRefresh here means the chart already holds data when the page first reads
            // it.
            DoRefresh();
        }
        #region IChartParamsInit 成员
        void IChartParamsInit.SetChartParams(ChartParams chartParams)
        {
        }
        #endregion

        protected override void DoRefresh()
        {
            // Old items are removed first so a refresh replaces the series instead of adding a
            // second one.
            this.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IDictionary<string, object> objInfo = NavUtils.getNavQueryInfo(2);
                // The procedure name comes from the navigation info, and the whole page parameter
                // object is passed to it.
                DataTable dt = dbHelper.ExecuteProcedure(objInfo["procname"].ToString(), this.queryParams);

                // All rows go into a single chart item, so the chart always has exactly one
                // series.
                this.FillChartItem(this.AddItem(), dt.Select());
            }
        }
       
        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                // Each row must have "fullname" and "qmtotal"; a DBNull total makes
                // Convert.ToDecimal throw.
                chartItem.AddCoordinate(row["fullname"].ToString(), System.Convert.ToDecimal(row["qmtotal"]));
                
            }
        }  
    }
}
