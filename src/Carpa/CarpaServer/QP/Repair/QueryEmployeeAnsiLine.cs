/*
 * Paged data source for employee statistics. The constructor adds the current user's ID to the
 * page parameters, and DoQuery passes those parameters to Qp_QueryRepairEmployeeAnsiLine.
 * AddSummaryItems registers eight result columns for summarizing.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 员工毛利统计数据源（员工成本明细数据源）
    /// </summary>
    [Serializable]
    public class RepairEmployeeAnsiLineDataSource : XWDbPagerDataSource
    {
        public RepairEmployeeAnsiLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // This writes into the caller's pageParams object too, and replaces any OperatorId
            // already there.
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairEmployeeAnsiLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The last three entries repeat DiscountTotal, CostTotal and ML with a P prefix.
            items.Add("StandardManHour");
            items.Add("CheckHour");
            items.Add("DiscountTotal");
            items.Add("CostTotal");
            items.Add("ML");
            items.Add("PDiscountTotal");
            items.Add("PCostTotal");
            items.Add("PML");
        }
    }
}
