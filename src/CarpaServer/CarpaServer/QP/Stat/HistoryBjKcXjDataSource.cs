/*
 * Pages history rows from the Qp_QueryHistoryBjKcXj procedure. It writes the operator and order
 * type into the caller's parameter object before any query, and asks the pager to total qty, total
 * and taxtotal.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class HistoryBjKcXjDataSource : XWDbPagerDataSource
    {
        public HistoryBjKcXjDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These two values overwrite anything the caller put under the same keys.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["ordertype"] = "2";
            queryParams.CheckSetValue("stypeid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryHistoryBjKcXj", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
        }
    }
}
