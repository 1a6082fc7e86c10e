/*
 * Pages statistics rows from the Qp_Web_QueryRecepation stored procedure, passing the current
 * user's id, and totals the Total column in the summary.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 查回访统计
    /// </summary>
    [Serializable]
    public class StatRecepation : XWDbPagerDataSource
    {
        public StatRecepation(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any OperatorId sent in the page parameters, so the procedure always
            // receives the logged-in user's id.
            queryParams["OperatorId"] = UserInfo.UserID;
        }
                
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_QueryRecepation", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items){
            items.Add("Total");
        }
    }
}
