/*
 * Paged data source over the Web_QueryBuyRequestPlanSolve procedure, using the data-operation
 * server connection, with summary totals for qty, saletotal, nqty and mqty.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using System.Data;
namespace CarpaServer.Buy
{
    [Serializable]
    public class BuyRequestPlanSolveDataSource : XWDbPagerDataSource
    {
        public BuyRequestPlanSolveDataSource(IHashObject pageParams)
            : base(UserInfo.DataOperateServerConnectionString)
        {
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // On each query the current user id is written as operatorid into the shared parameter
            // hash, just before the procedure runs.
            this.queryParams["operatorid"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryBuyRequestPlanSolve", this.queryParams);
        }

        /// <summary>
        /// 给页面统计栏赋值
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("saletotal");
            items.Add("nqty");
            items.Add("mqty");
        }
    }
}
