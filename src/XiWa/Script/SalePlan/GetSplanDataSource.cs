/*
 * Feeds a pager with sale plan totals by running the WEB_QueryStypeSalePlanTotal procedure on the
 * query parameters, with the current user ID added, and sums the AllRatingValue and AllPlanValue
 * columns.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.SalePlan
{
    [Serializable]
    public class GetSplanDataSource : XWDbPagerDataSource
    {
        public GetSplanDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["fullname"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("AllRatingValue");
            items.Add("AllPlanValue");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("WEB_QueryStypeSalePlanTotal", queryParams);

        }
    }

}
