/*
 * Builds the data for a top-ranking navigation chart. The page service gives the page a
 * SaleTop20DataSource over its parameters and a report name taken from navigation query info 1.
 * The data source runs the stored procedure named by that same query info as soon as it is
 * constructed. It plots one series of full name against total or quantity, chosen by tjtype.
 */
using System;
using System.Data;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.NavUrl;
using CarpaServer.Vch;
using CarpaServer.Utils;
using CarpaServer.QP.Base.Report;
using CarpaServer.QP.Base;
namespace CarpaServer.Stat
{
    [NeedLogin]
    public class A8NavTopChartBaseService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["DataSource"] = new SaleTop20DataSource(this.PageParams);
            // Every "TOP" in the report name is removed, case-sensitively, e.g. "SalesTOP10"
            // becomes "Sales10".
            this.Context["repname"] = (NavUtils.getNavQueryInfo(1)["repname"].ToString()).Replace("TOP", "");
        }

    }

    [Serializable]
    public class SaleTop20DataSource : ChartDataSource, IChartParamsInit
    {
		
        public SaleTop20DataSource(IHashObject pageParams)
            : base(true)
        {
			
            this.queryParams = pageParams;
            // The constructor loads the data straight away, so the chart has items before the page
            // first asks for them.
            DoRefresh();
        }

        void IChartParamsInit.SetChartParams(ChartParams chartParams)
        {
        }

        #region Override Method

        protected override void DoRefresh()
        {
            // Old items are cleared first so a refresh replaces the single series instead of
            // adding a second one.
            base.ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = dbHelper.ExecuteProcedure(NavUtils.getNavQueryInfo(1)["procname"].ToString(), queryParams);
                FillChartItem(base.AddItem(), dt.Select());
            }
        }
        #endregion
        #region Fill Method
        private void FillChartItem(ChartItem chartItem, DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                // tjtype "0" plots the total column and "1" plots sum_qty; any other value leaves
                // the series without coordinates.
                if(queryParams["tjtype"].ToString()=="0")
                {
                    chartItem.AddCoordinate(row["fullname"].ToString(), Convert.ToDecimal(row["total"]));
                }
                else if(queryParams["tjtype"].ToString()=="1")
                {
                    chartItem.AddCoordinate(row["fullname"].ToString(), Convert.ToDecimal(row["sum_qty"]));
                }
            }
        }
        #endregion
    }
}
