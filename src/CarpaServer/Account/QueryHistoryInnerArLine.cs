/*
 * Pages the results of the stored procedure Web_QueryHistoryInnerArLine, run through
 * AppUtilsFunction. It uses the page's parameters with OperatorId set to the current user, and
 * registers total as the only summary item.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class InnerArHistoryQueryLineDataSource : XWDbPagerDataSource
    {
        public InnerArHistoryQueryLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryHistoryInnerArLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
        }
    }
}
