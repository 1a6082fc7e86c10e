/*
 * Pages a repair operation type report. It runs Web_QueryRepairOperationTypeQuery with the page
 * parameters plus the current user's ID, and names the columns totalled in the summary row.
 */
using System;
using System.Web;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairOperationTypeQueryDataSource : XWDbPagerDataSource
    {
        public RepairOperationTypeQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The assignment shares the caller's object, so the OperatorId written below also
            // lands in pageParams.
            queryParams = pageParams;

            // Any OperatorId the page supplied is replaced by the logged-in user's ID.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryRepairOperationTypeQuery", queryParams);
        }

        /// <summary>
        /// The base AddSummaryItems is not called, so its items are not added. Only the ten columns
        /// listed here are summed.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // 工时统计
            items.Add("repairtime");

            // 总成本统计
            items.Add("discounttotal");
            items.Add("costtotal");
            items.Add("costprofit");
            // 配件统计
            items.Add("ptypetotal");
            items.Add("ptypecosttotal");
            items.Add("ptypeprofit");
            // 维修统计
            items.Add("repairtotal");
            items.Add("repaircost");
            items.Add("repairprofit");
        }
    }
}
