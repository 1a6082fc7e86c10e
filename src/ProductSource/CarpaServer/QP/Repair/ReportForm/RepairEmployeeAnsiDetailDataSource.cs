/*
 * Backs a paged repair-employee detail report by running the stored procedure
 * Qp_QueryRepairEmployeeAnsiDetail with the caller's parameters plus the current user's id, and
 * registers the columns whose totals appear in the report's summary.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairEmployeeAnsiDetailDataSource : XWDbPagerDataSource
    {
        public RepairEmployeeAnsiDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // The indexer replaces any OperatorId passed by the caller with the logged-in user's
            // id before the query runs.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairEmployeeAnsiDetail", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            //维修工时统计
            items.Add("StandardManHour");
            items.Add("CheckHour");
            items.Add("DiscountTotal");
            items.Add("CostTotal");
            items.Add("ML");
            //配件小计
            items.Add("PDiscountTotal");
            items.Add("PCostTotal");
            items.Add("PML");
        }
    }
}
