/*
 * Pages recycle statistics from the stored procedure Qp_QueryRecycleData and asks the pager to
 * summarize its qty and total columns.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using CarpaServer;
using Carpa.Web.Framework;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class StatRecycleQueryDataSource : XWDbPagerDataSource
    {
        public StatRecycleQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            queryParams["OperatorId"] = UserInfo.UserID;
            // The value sent as zt is passed to the procedure again under the name nType, and zt
            // itself stays in the hash.
            queryParams["nType"] = queryParams["zt"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRecycleData", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
        }
    }
}
