/*
 * Builds a chart of repair counts per month. The constructor stores the page parameters and loads
 * data at once. Each refresh opens its own DbHelper, runs Qp_Web_FindCarRepairCountInMonth with
 * the store, the bill type and the user, rewrites the month column as text, and replaces the
 * chart's items with a single series.
 */
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 车辆维修频率
    /// 
    /// </summary>
    [Serializable]
    public class CarRepairCountChartDataSource : ChartDataSource, IChartParamsInit
    {
        public CarRepairCountChartDataSource(IHashObject pageParams)
            : base(true)
        {
            queryParams = pageParams;
            DoRefresh();
        }
        #region IChartParamsInit 成员

        /// <summary>
        /// Axis titles: Y is the repair count and X is the month.
        /// </summary>
        void IChartParamsInit.SetChartParams(ChartParams chartParams)
        {
            chartParams.AxisYTitle = "维修次数";
            chartParams.AxisXTitle = "月份";
        }

        #endregion

        protected override void DoRefresh()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Both keys must hold non-null values, or ToString throws before the procedure
                // runs.
                dbHelper.AddParameter("@stypeid", queryParams["stypeid"].ToString());
                dbHelper.AddParameter("@billtype", queryParams["billtype"].ToString());
                dbHelper.AddParameter("@operatorId", UserInfo.UserID);
                DataTable dt = dbHelper.ExecuteProcedure("Qp_Web_FindCarRepairCountInMonth");
                SetColounmDisplayName(dt);
                // Items are cleared before the series is added, so repeated refreshes do not stack
                // series.
                this.ClearItems();
                FillChartItem(AddItem("test"), dt);
            }
        }

        private void FillChartItem(ChartItem chartItem, DataTable dt)
        {
            DataRow[] dtRow = dt.Select();
            foreach (DataRow dr in dtRow)
            {
                chartItem.AddCoordinate(dr["repairMonth"].ToString(), Convert.ToDouble(dr["repairCount"]));
            }
        }

        protected void SetColounmDisplayName(DataTable dt)
        {
            DataRow[] dtRow = dt.Select();
            foreach (DataRow dr in dtRow)
            {
                // Each month value is written back as its own string form.
                String month = dr["repairMonth"].ToString(); 
                dr["repairMonth"] = month;
            }
        }
    }
}
