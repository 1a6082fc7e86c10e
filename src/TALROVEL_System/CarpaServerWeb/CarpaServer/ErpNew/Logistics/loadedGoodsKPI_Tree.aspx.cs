/*
 * Feeds a tree grid of loaded-goods KPI rows from Web_QueryLoadedGoodsKPI_Tree. Rows are filtered
 * by the logged-in operator, a start and end date, and optional type IDs, and qty is totalled in
 * the summary row.
 */
using System;
using System.Data;
using System.Runtime.Serialization.Json;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Logistics
{
    [Serializable]
    public class loadedGoodsKPI_TreeDataSource : XWDbPagerDataSource
    {
        public loadedGoodsKPI_TreeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorId", UserInfo.UserID);
            // Missing string filters fall back to empty strings, so every ID parameter is always
            // bound. The dates below have no such fallback value.
            dbHelper.AddParameter("@STypeId", this.queryParams.GetValue<string>("stypeid", string.Empty));
            dbHelper.AddParameter("@StartDate", this.queryParams.GetValue<DateTime>("startdate"));
            dbHelper.AddParameter("@EndDate", this.queryParams.GetValue<DateTime>("enddate"));
            dbHelper.AddParameter("@ETYPEID", this.queryParams.GetValue<string>("etypeid", string.Empty));
            dbHelper.AddParameter("@DTYPEID", this.queryParams.GetValue<string>("dtypeid", string.Empty));
            dbHelper.AddParameter("@KTYPEID", this.queryParams.GetValue<string>("ktypeid", string.Empty));
            dbHelper.AddParameter("@parid", this.queryParams.GetValue<string>("parid", string.Empty));
            // Parameters are bound on the helper passed in by the base class, not taken from
            // queryParams. Only these eight named values reach the procedure.
            return dbHelper.ExecuteProcedure("Web_QueryLoadedGoodsKPI_Tree");
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // qty is the only column summed for the summary row.
            items.Add("qty");
        }


    }
}
