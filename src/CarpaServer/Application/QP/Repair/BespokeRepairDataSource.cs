/*
 * Pages bespoke repair records by running the Qp_Web_QueryBespokeRepair stored procedure with the
 * page parameters plus the current user's ID, and totals totalmoney in the summary row.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class BespokeRepairDataSource : XWDbPagerDataSource
    {
        public BespokeRepairDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
		{
            this.queryParams = pageParams;
            // This is set after the parameters are taken, so OperatorId is always UserInfo.UserID
            // whatever the caller sent.
            this.queryParams["OperatorId"] = UserInfo.UserID;
		}

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_QueryBespokeRepair", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
        }
    }
}
