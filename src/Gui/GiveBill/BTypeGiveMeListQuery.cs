/*
 * Supplies a paged data source whose rows come from the Web_QueryBTypeGiveMeList stored procedure,
 * run with the page parameters plus the logged-in user's ID, and whose summary totals the qty and
 * costtotal columns.
 */
namespace CarpaServer.GiveBill
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using CarpaServer;
    using CarpaServer.Utils;
    using System;
    using System.Collections.Generic;
    using System.Data;

    [Serializable]
    public class BTypeGiveMeListDataSource : XWDbPagerDataSource
    {
        public BTypeGiveMeListDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept and changed in place, so any OperatorId it
            // already held is replaced by the current user.
            queryParams = pageParams;
            ((IDictionary<string, object>)queryParams)["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeGiveMeList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
