/*
 * Builds chart data from one stored-procedure query. The constructor stores the page parameters
 * and immediately loads the data. Each refresh empties the chart and runs
 * `Qp_QueryLoseBtypeAnsiChart` for the current user and the `btypeid`, `ts` and `stypeid`
 * parameters. It then adds one series whose points are `areatypefullname` labels with `count`
 * values.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stat
{
    [Serializable]
    public class StatLoseBtypeAnsiChartDataSource : ChartDataSource, IChartParamsInit
    {
        public  StatLoseBtypeAnsiChartDataSource(IHashObject pageParams)
            : base(true)
        {
            // This must come before `DoRefresh`, which reads its procedure arguments from
            // `queryParams`.
            queryParams = pageParams;
            DoRefresh();
        }

        #region IChartParamsInit 成员

        void IChartParamsInit.SetChartParams(ChartParams chartParams) { }
        #endregion

        protected override void DoRefresh()
        {
            // Clearing first keeps a repeated refresh from adding a second series next to the old
            // one.
            ClearItems();

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                System.Data.DataTable table = dbHelper.ExecuteProcedure(
                    "Qp_QueryLoseBtypeAnsiChart",
                    UserInfo.UserID,
                    queryParams["btypeid"],
                    queryParams["ts"],
                    queryParams["stypeid"]);

                // `Select()` with no filter returns every row, so all rows become points of the
                // single new item.
                FillChartItem(AddItem(), table.Select());
            }
        }

        private void FillChartItem(ChartItem chartItem, System.Data.DataRow[] rows)
        {
            foreach (System.Data.DataRow dr in rows)
            {
                // `Convert.ToDecimal` throws on a `DBNull` count, so a row with no count fails the
                // whole refresh.
                chartItem.AddCoordinate(
                    dr["areatypefullname"].ToString(),
                    Convert.ToDecimal(dr["count"]));
            }
        }
    }
}
