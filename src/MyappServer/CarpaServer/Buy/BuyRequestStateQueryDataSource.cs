/*
 * Pages rows from the stored procedure Web_QueryBuyRequestStateQuery, passing the caller's page
 * parameters plus the current user's ID, and registers qty, costtotal, orderqty and reachqty as
 * summary items.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using DBA;

namespace CarpaServer.Buy
{
    [Serializable]
    public class BuyRequestStateQueryDataSource : XWDbPagerDataSource
    {
        public BuyRequestStateQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            // The user ID is written into the caller's parameter object itself and overwrites any
            // OperatorId key it already held.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This is set on every query rather than in the constructor, so it follows the current
            // flag: true is sent as 1 and false as 0.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return dbHelper.ExecuteProcedure("Web_QueryBuyRequestStateQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
            items.Add("orderqty");
            items.Add("reachqty");
        }
    }
}
