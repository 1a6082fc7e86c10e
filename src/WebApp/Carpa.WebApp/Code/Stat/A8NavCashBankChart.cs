/*
 * Draws a chart for a login-protected page from a procedure whose name comes from
 * NavUtils.getNavQueryInfo(3), which also supplies the report name. The data source queries as
 * soon as it is constructed. Each refresh rebuilds its single chart item with one coordinate per
 * returned row, labelled by fullname with total as the value.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Stat
{
    [NeedLogin]
    public class A8NavCashBankChartBaseService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["DataSource"] = new A8NavCashBankChartDataSource(base.PageParams);
            // Every occurrence of TOP is removed from repname before display.
            this.Context["repname"] = CarpaServer.NavUrl.NavUtils.getNavQueryInfo(3)["repname"].ToString().Replace("TOP", "");
        }
    }


    [Serializable]
    public class A8NavCashBankChartDataSource : ChartDataSource, IChartParamsInit
    {
        public A8NavCashBankChartDataSource(IHashObject pageParams)
            : base(true)
        {
            this.queryParams = pageParams;
            // Runs the query at once, so the page context receives an already filled chart.
            this.DoRefresh();
        }

        void IChartParamsInit.SetChartParams(ChartParams chartParams)
        {
        }

        protected override void DoRefresh()
        {
            // Clears earlier items so that a refresh does not add a second series.
            this.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject queryParams = this.queryParams;
                DataTable dataTable = dbHelper.ExecuteProcedure(CarpaServer.NavUrl.NavUtils.getNavQueryInfo(3)["procname"].ToString(), queryParams);
                this.FillChartItem(this.AddItem(), dataTable.Select());
            }
        }

        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                // total goes through Convert.ToDecimal, so a DBNull value throws rather than
                // plotting 0.
                chartItem.AddCoordinate(row["fullname"].ToString(), Convert.ToDecimal(row["total"]));
            }
        }
    }
}
