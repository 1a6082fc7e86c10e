/*
 * Charts repair totals by operation type. The constructor stores the page parameters and loads
 * data at once. Each refresh clears the items, runs Web_QueryRepairOperationType, and plots one
 * point per returned row. The Limit.LIMIT_CHECKCOSTPRICE flag decides which rows are plotted.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Script;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 维修分类查询图表
    /// </summary>
    [Serializable]
    public class RepairOperationTypeQueryChart : ChartDataSource
    {
        /// <summary>
        ///  运行对象的构造
        /// </summary>
        public RepairOperationTypeQueryChart(IHashObject pageParams)
        {
            queryParams = pageParams;
            DoRefresh();
        }

        protected override void DoRefresh()
        {
            this.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The arguments are positional: user ID, start date, end date, store ID and bill
                // type, so their order must match the procedure's parameters.
                DataTable dt = dbHelper.ExecuteProcedure("Web_QueryRepairOperationType", UserInfo.UserID, queryParams["startdate"], queryParams["enddate"], queryParams["stypeid"], queryParams["billtype"]);
                FillChartItem(AddItem("test"), dt);
            }
        }

        private void FillChartItem(ChartItem chartItem, DataTable dt)
        {
            DataRow[] dtRow = dt.Select();
            foreach (DataRow dr in dtRow)
            {
                // With the flag off, only the row named 维修总额 (repair total) is plotted. With rows
                // A, B and 维修总额, that gives one point; with the flag on, it gives all three.
                if (!Limit.LIMIT_CHECKCOSTPRICE)
                {
                    if (dr["fullname"].ToString() == "维修总额")
                        chartItem.AddCoordinate(dr["fullname"].ToString(), Convert.ToDouble(dr["Data"]));
                }
                else
                    chartItem.AddCoordinate(dr["fullname"].ToString(), Convert.ToDouble(dr["Data"]));
            }

        }
    }
}
