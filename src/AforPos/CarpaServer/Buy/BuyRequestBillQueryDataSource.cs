/*
 * Feeds a paged grid of purchase request bills from Web_QueryBuyRequestBillQuery. The constructor
 * keeps the caller's parameter map and adds the operator ID. Each DoQuery then adds the reporting
 * flag and runs the procedure through the supplied DbHelper.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Buy
{
    /// <summary>
    /// 查询进货申请单数据源
    /// </summary>
    [Serializable]
    public class BuyRequestBillQueryDataSource : XWDbPagerDataSource
    {
        public BuyRequestBillQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Replaces any OperatorId the caller passed with the current user's ID.
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set at query time rather than in the constructor, so it reflects IsReporting when
            // the query runs; true is sent as 1 and false as 0.
            this.queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            return dbHelper.ExecuteProcedure("Web_QueryBuyRequestBillQuery", this.queryParams);
        }

        /// <summary>
        /// Registers totalqty and totalmoney as the columns the base pager summarises.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalqty");
            items.Add("totalmoney");
        }
    }
}
