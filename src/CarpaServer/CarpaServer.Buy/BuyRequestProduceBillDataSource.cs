/*
 * Paged data source for buy request produce bills. The constructor keeps the page parameters as
 * the query parameters and adds the current user ID. DoQuery runs Web_QueryBuyRequestProduceBill
 * with those parameters, and AddSummaryItems adds qty, saletotal, total and taxtotal as summary
 * columns.
 */
using System;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Buy
{
    [Serializable]
    public class BuyRequestProduceBillDataSource : XWDbPagerDataSource
    {
        public BuyRequestProduceBillDataSource(IHashObject pageParams)
            : base(UserInfo.DataOperateServerConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryBuyRequestProduceBill", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("saletotal");
            items.Add("total");
            items.Add("taxtotal");
        }
    }
}
