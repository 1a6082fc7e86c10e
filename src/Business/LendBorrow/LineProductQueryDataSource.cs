/*
 * Paged data source for line product queries that presets linetype, isson, qty ascending sort and
 * showzero in the caller's parameter hash. Each query then adds the reporting flag and delegates
 * to LineProductQueryDataSourceHelper, with qty as the summary item.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.LendBorrow
{
    [Serializable]
    public class LineProductQueryDataSource : XWDbPagerDataSource
    {
        public LineProductQueryDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["linetype"] = 1;
            queryParams["isson"] = 1;

            queryParams["sortfield"] = "qty";
            queryParams["sorttype"] = "asc";

            queryParams["showzero"] = 1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This is set on every query rather than in the constructor, so it reflects
            // IsReporting at query time, stored as 0 or 1.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            LineProductQueryDataSourceHelper helper = new LineProductQueryDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
    }
}
