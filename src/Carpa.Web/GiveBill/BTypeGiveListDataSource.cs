/*
 * Pages a list by calling the Web_QueryBTypeGiveList stored procedure with the caller's page
 * parameters plus the current user's ID, and asks the pager for qty and costtotal totals.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.GiveBill
{
    [Serializable]
    public class BTypeGiveListDataSource : XWDbPagerDataSource
    {
        public BTypeGiveListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // queryParams holds the caller's own object, so this replaces any OperatorId the
            // caller sent and changes the caller's collection as well.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeGiveList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
