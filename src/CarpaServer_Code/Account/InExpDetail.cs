/*
 * Pages a query on the current user's connection string: InExpDetailHelper builds the rows from
 * the page parameters, and one summary item is requested for total.
 */
using System;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Account
{
    /// <summary>
    /// 计算资金表明细统计
    /// </summary>
    [Serializable]
    public class InExpDetailDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public InExpDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Kept in queryParams so that DoQuery, which the base pager calls later with its own
            // DbHelper, can pass them on.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            InExpDetailHelper helper = new InExpDetailHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            // Total is the only summary column registered.
            items.Add("total");
        }
    }
}
