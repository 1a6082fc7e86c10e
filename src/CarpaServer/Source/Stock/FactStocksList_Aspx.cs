/*
 * Pager source that runs Web_QueryFactStocksPtypeFreeItem with the page parameters and totals the
 * qty column.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class FactStocksListFreeItemDataSource : XWDbPagerDataSource
    {
        public FactStocksListFreeItemDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // These are set on each query, not in the constructor, so every run uses the current
            // user and unit type 0, whatever the page passed.
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["unittype"] = 0;
            return dbHelper.ExecuteProcedure("Web_QueryFactStocksPtypeFreeItem", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
    }
}
