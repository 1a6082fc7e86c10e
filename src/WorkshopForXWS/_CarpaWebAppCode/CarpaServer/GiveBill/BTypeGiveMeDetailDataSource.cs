/*
 * Serves paged detail rows from the Web_QueryBTypeGiveMeDetail stored procedure, passing the page
 * parameters with the current user's ID added, and sums qty and costtotal.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;

namespace CarpaServer.GiveBill
{
    [System.Serializable]
    public class BTypeGiveMeDetailDataSource : XWDbPagerDataSource
    {
        public BTypeGiveMeDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // queryParams refers to the caller's object, so the caller's parameters also gain
            // OperatorId.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is passed to the procedure as 0 or 1. It is set on each query rather
            // than in the constructor, so the current reporting state is used.
            queryParams["IsReporting"] = Convert.ToInt32( IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeGiveMeDetail", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");

        }

    }
}
