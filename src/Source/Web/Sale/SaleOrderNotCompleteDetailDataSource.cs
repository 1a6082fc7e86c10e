/*
 * Fills a pager from the Web_QuerySaleOrderNotCompleteDetail stored procedure, run through the
 * dbHelper that the base passes to DoQuery. The constructor fixes the operator and includedraft =
 * 1 on the caller's parameter object. Each query then writes the current IsReporting value and
 * rewrites ptypecategoryid with an empty-string fallback. Eight quantity and amount columns are
 * totalled.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    /// <summary>
    /// 订购未完成明细表数据源
    /// </summary>
    [Serializable]
    public class SaleOrderNotCompleteDetailDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 查询参数
        /// </summary>
        /// <param name="pageParams"></param>
        public SaleOrderNotCompleteDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["includedraft"] = 1;
        }

        /// <summary>
        /// 查询数据库
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is read at query time, not in the constructor, so each query sends its
            // current value as an integer.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");
            return dbHelper.ExecuteProcedure("Web_QuerySaleOrderNotCompleteDetail", queryParams);
        }
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("orderqty");//订单数
            items.Add("reachqty");//汇票数
            items.Add("wfhqty");//未开汇票数
            items.Add("factqty");//累计销售数
            items.Add("vqty");//未开票数
            items.Add("ordermqty");//订单金额
            items.Add("reachmqty");//已开金额
            items.Add("wfhmqty");//未开金额

        }
    }
}
