/*
 * Feeds a paged grid from the stored procedure Qp_QueryVkInfo, passing the caller's page
 * parameters with the current user and a fixed order type added, and registers qty, total and
 * taxtotal as summary items.
 */
using System;
using System.Data;
using System.Security.Policy;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{

    [Serializable]
    public class StatVkInfoDataSource : XWDbPagerDataSource
    {
        public StatVkInfoDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // Forced to "0" on every construction, replacing whatever value the caller supplied.
            queryParams["ordertype"] = "0";
            queryParams.CheckSetValue("stypeid", "");
            
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryVkInfo", queryParams);
        
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
           items.Add("qty");
           items.Add("total");
           items.Add("taxtotal");
        }
    }
}
