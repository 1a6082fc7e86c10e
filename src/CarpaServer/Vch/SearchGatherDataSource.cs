/*
 * Serves as a paged data source for the gather search. Each query is handed to SearchGatherHelper
 * with the caller's page parameters. Summary items are registered for four order and reach
 * quantity and money columns.
 */
using System;
using System.Data;
using CarpaServer.Gather;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 查询汇总
    /// </summary>
    [Serializable]
    public class SearchGatherDataSource : XWDbPagerDataSource
    {
        public SearchGatherDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The caller's parameters are kept as given, with no operator ID added.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper is built on the dbHelper the pager passes in, and a new one is created
            // for each query.
            SearchGatherHelper helper = new SearchGatherHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These names are registered as the pager's summary items.
            items.Add("orderqty");
            items.Add("reachqty");
            items.Add("ordermoney");
            items.Add("reachmoney");
        }
    }
}
