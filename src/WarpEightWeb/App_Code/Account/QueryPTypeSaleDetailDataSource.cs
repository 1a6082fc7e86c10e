/*
 * Supplies goods arrears and collection detail rows to a paged grid: the constructor keeps the
 * page's parameters as given, DoQuery passes them to QueryPTypeSaleDetailHelper, and the summary
 * row totals only the total column.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    /// <summary>
    /// 商品销售统计 - 往来汇总表 - 商品欠款及收款明细
    /// </summary>
    [Serializable]
    public class QueryPTypeSaleDetailDataSource : XWDbPagerDataSource
    {
        public QueryPTypeSaleDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        /// <summary>
        /// 执行数据查询
        /// </summary>
        /// <param name="dbHelper"></param>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built for each query around the DbHelper the pager supplies.
            QueryPTypeSaleDetailHelper helper = new QueryPTypeSaleDetailHelper(dbHelper);

            return helper.DoQuery(queryParams);
        }

        /// <summary>
        /// 统计项目
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
        }

    }


}
