/*
 * Pages the repair items of one bill through the Qp_Web_RepairItems stored procedure and totals
 * the standardmanhour and total columns in the summary.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 查询维修项目
    /// </summary>
    [Serializable]
    public class RepairItems : XWDbPagerDataSource
    {
        public RepairItems(IHashObject pageParams, string billnumberid)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Set after the assignment, so the bill id replaces any billnumberid already in the
            // page parameters.
            queryParams["billnumberid"] = billnumberid;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_RepairItems", queryParams);
        }


        public override void AddSummaryItems(SummaryItemCollection items){
            items.Add("standardmanhour");
            items.Add("total");
        }
    }
}
