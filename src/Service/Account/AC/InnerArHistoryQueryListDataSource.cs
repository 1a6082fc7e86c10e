/*
 * Lists internal receivable history for the logged-in user, who is passed as OperatorId. DoQuery
 * runs Web_QueryHistoryInnerArList through AppUtilsFunction rather than the supplied dbHelper. The
 * total column is registered as a summary item.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class InnerArHistoryQueryListDataSource : XWDbPagerDataSource
    {
        public InnerArHistoryQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryHistoryInnerArList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
        }
    }
}
