/*
 * Backs a paged grid of stock alert settings. The constructor stores the search parameters. When
 * the pager base class runs its query, DoQuery passes those parameters, with the DbHelper the
 * framework supplies, to StockAlertSetDgDataSourceHelper, and the grid binds to the DataTable it
 * returns. AddSummaryItems names four quantity columns for totals.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    /// <summary>
    /// CarpaServer.Stock.StockAlertSetDgDataSource
    /// </summary>
    [Serializable]
    public class StockAlertSetDgDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pageParams">search params conditiond</param>
        public StockAlertSetDgDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Kept in the inherited queryParams field so DoQuery can read it later. The connection
            // string comes from UserInfo when the object is built.
            queryParams = pageParams;
        }
       
        /// <summary>
        /// 执行查询，返回查询“<返回值>”以供表格页面绑定
        /// </summary>
        /// <param name="dbHelper">数据访问帮助类实例，由框架初始化并释放。</param>
        /// <returns>返回供表格页面绑定的查询结果“<返回值>”</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built on each query, around the DbHelper the framework opens and
            // later releases.
            StockAlertSetDgDataSourceHelper helper = new StockAlertSetDgDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
        /// <summary>
        /// 指定需要求和的列
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
           
            // Each entry is a column name of the query result to be totalled.
            items.Add("sumqty");
            items.Add("upLimitqty");
            items.Add("downLimitqty");
            items.Add("orderqty");
        }
    }
}
