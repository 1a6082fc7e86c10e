/*
 * Order search pager source that hands the actual query to SearchOrderHelper and names the order
 * columns the grid totals.
 */
using System;
using System.Data;
using CarpaServer.Vch;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据查询 的摘要说明
    /// </summary>
    [Serializable]
    public class SearchOrderDataSource: Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SearchOrderDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        /// <summary>
        /// 查询
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The base class's reporting flag is written into the shared parameters as 0 or 1 so
            // the helper can read it with the other criteria.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            SearchOrderHelper helper = new SearchOrderHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        /// <summary>
        /// Registers the quantity, money, customer total and lock-count columns whose values the
        /// grid sums.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("orderqty");
            items.Add("reachqty");
            items.Add("noreachqty");
            items.Add("ordermoney");
            items.Add("reachmoney");
            items.Add("noreachmoney");
            items.Add("customertotal");
            items.Add("locknumber");//超时锁数量
        }
    }
}
