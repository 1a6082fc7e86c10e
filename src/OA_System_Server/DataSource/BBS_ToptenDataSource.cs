/*
 * Builds a bar-style chart of the ten OA users with the most Experience, labelled by employee
 * name, with axis titles set through IChartParamsInit. The constructor stores the parameters and
 * loads the data at once. DoRefresh reads the rows, records the top Experience in nTemp and
 * rebuilds the single chart series.
 */
using System;
using System.Data;
using System.Text;
using Carpa.Web.Script;
using GraspXi.StaticValue;
using GraspXi.Busines.System;

namespace CarpaServer.NewOA {
    [Serializable]
    public class BBS_ToptenDataSource : ChartDataSource, IChartParamsInit {

        /// <summary>
        /// 用户最高经验值
        /// </summary>
        public int nTemp = 0;

        public BBS_ToptenDataSource(IHashObject pageParams) {
            this.queryParams = pageParams;
            // The chart is filled during construction, so a new instance already holds its data.
            this.DoRefresh();
        }

        //实现初始化图表参数方法
        void IChartParamsInit.SetChartParams(ChartParams chartParams) {
            chartParams.AxisYTitle = "操作员";
            chartParams.AxisXTitle = "经验值";
        }

        protected override void DoRefresh() {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper()) {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT top 10 A.*,ISNULL(B.[FullName],'职员名空') AS [EmployeeName] ");
                sb.Append("FROM OA_UserInformation AS A ");
                sb.Append("LEFT JOIN employee AS B ON A.[ETypeID_UserTypeID] = B.[typeId] ");
                sb.Append("ORDER BY A.[Experience] DESC ");

                DataTable dt = dbHelper.ExecuteSQL(sb.ToString());

                // Row 0 holds the highest Experience because of the DESC sort. nTemp never ends up
                // 0: with no rows, or a top value of 0, it becomes 1. A top value of 250 gives
                // 250.
                if (dt.Rows.Count > 0) {
                    if (Convert.ToInt32(dt.Rows[0]["Experience"]) == 0)
                        nTemp = 1;
                    else
                        nTemp = Convert.ToInt32(dt.Rows[0]["Experience"]);
                } else {
                    nTemp = 1;
                }

                // Clearing first means a repeated refresh replaces the series instead of adding a
                // second one.
                this.ClearItems();
                this.FillChartItem(this.AddItem("Test"), dt);
            }
        }

        private void FillChartItem(ChartItem chartItem, DataTable dt) {
            // Each row becomes one point, in the query's order. Because of the LEFT JOIN, a user
            // with no employee row gets the fixed fallback name.
            foreach (DataRow dr in dt.Select()) {
                chartItem.AddCoordinate(dr["EmployeeName"].ToString(), Convert.ToDouble(dr["Experience"]));
            }
            
        }
    }
}
