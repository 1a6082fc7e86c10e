/*
 * Declares three chart sources fed by WEB_AcComparePeriodView. The first plots a debit series
 * (借方金额) and a credit series (贷方金额). The second plots debit only, and the third credit only. Each
 * constructor stores the parameters and calls DoRefresh at once, so the data loads at
 * construction. DoRefresh clears old items, runs the procedure, filters rows by FullName, and
 * passes the matching rows to FillChartItem.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Common.AC;

namespace CarpaServer.AC
{
    [Serializable]
    public class ViewChartDataSource : ChartDataSource
    {
        public ViewChartDataSource(IHashObject pageParams)
        {
            queryParams = pageParams;

            // This call has to follow the assignment, because DoRefresh reads queryParams.
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            ClearItems();
            // The helper is created and disposed here, but the procedure runs through
            // AppUtilsFunction, not through this helper.
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = AppUtilsFunction.ExecuteProcedure("WEB_AcComparePeriodView", (IHashObject)queryParams);
                // Rows whose FullName matches neither label are left out of the chart.
                FillChartItem(AddItem("借方金额"), dt.Select("FullName='借方金额'"));
                FillChartItem(AddItem("贷方金额"), dt.Select("FullName='贷方金额'"));            
            }
        }
        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                chartItem.AddCoordinate(row["QueryTime"].ToString(), Convert.ToDouble(row["value"]));
            }
        }
    }

    [Serializable]
    public class ViewChartDataSource1 : ChartDataSource
    {
        public ViewChartDataSource1(IHashObject pageParams)
        {
            queryParams = pageParams;

            // Loads the debit series as soon as the object is built.
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            ClearItems();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = AppUtilsFunction.ExecuteProcedure("WEB_AcComparePeriodView", (IHashObject)queryParams);
                FillChartItem(AddItem("借方金额"), dt.Select("FullName='借方金额'"));
            }
        }
        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                chartItem.AddCoordinate(row["QueryTime"].ToString(), Convert.ToDouble(row["value"]));
            }
        }
    }
    [Serializable]
    public class ViewChartDataSource2 : ChartDataSource
    {
        public ViewChartDataSource2(IHashObject pageParams)
        {
            queryParams = pageParams;

            // Loads the credit series as soon as the object is built.
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            ClearItems();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = AppUtilsFunction.ExecuteProcedure("WEB_AcComparePeriodView", (IHashObject)queryParams);            
                FillChartItem(AddItem("贷方金额"), dt.Select("FullName='贷方金额'"));            
            }
        }
        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                chartItem.AddCoordinate(row["QueryTime"].ToString(), Convert.ToDouble(row["value"]));
            }
        }
    }
}
