/*
 * Pager source for per-stock alarm settings that runs Web_QueryStockAlarmSetStock with the page
 * parameters and the current user's OperatorID.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class StockAlertSetByStockDataSource : XWDbPagerDataSource
    {

        public StockAlertSetByStockDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
        }
       
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryStockAlarmSetStock", queryParams);
        }

        /// <summary>
        /// Adds summary totals for the stock quantity, upper-limit, lower-limit and order quantity
        /// columns of the procedure's result.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sumqty");
            items.Add("upLimitqty");
            items.Add("downLimitqty");
            items.Add("orderqty");
        }

    }
}
