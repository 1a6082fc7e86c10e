/*
 * Serves a paged list. It sets the current user as OperatorId, runs Qp_QueryRepairItemsAnsiLine
 * with the page parameters, and sums five columns.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairItemsAnsiLineDataSource : XWDbPagerDataSource
    {
        public RepairItemsAnsiLineDataSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // OperatorId always comes from UserInfo and overwrites any value the page sent.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // queryParams is passed as is to the procedure call, with OperatorId already set by
            // the constructor.
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairItemsAnsiLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("StandardManHour");
            items.Add("CheckHour");
            items.Add("DiscountTotal");
            items.Add("CostTotal");
            items.Add("ml");
        }
    }
}
