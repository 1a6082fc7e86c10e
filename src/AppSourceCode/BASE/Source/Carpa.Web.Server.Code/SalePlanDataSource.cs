/*
 * Holds a pager processor whose after-join step does nothing, and a data source that runs a stored
 * procedure for the current user and totals two columns.
 */
namespace CarpaServer.SalePlan
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    [Serializable]
    public class SalePlanDetailXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }

    [Serializable]
    public class GetEplanDataSource : XWDbPagerDataSource
    {
        public GetEplanDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            // The fullname key is overwritten with the user ID, not a name, before the procedure
            // reads it.
            base.queryParams["fullname"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("AllRatingValue");
            items.Add("AllPlanValue");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("WEB_QueryEtypeSalePlanTotal", base.queryParams);
        }
    }
}
