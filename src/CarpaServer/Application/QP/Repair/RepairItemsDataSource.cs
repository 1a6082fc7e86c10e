/*
 * Pages repair items from the Qp_Web_QueryRepairItems stored procedure with the page parameters,
 * and sums standardmanhour and total in the summary row; the class is marked DelayQuery.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    [DelayQuery]
    public class RepairItemsDataSource : XWDbPagerDataSource
    {
        public RepairItemsDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Replaces any caller-supplied BillNumberId with -1, so a caller's value never
            // survives construction.
            this.queryParams["BillNumberId"] = "-1";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_QueryRepairItems", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("standardmanhour");
            items.Add("total");
        }
    }
}
