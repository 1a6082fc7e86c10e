/*
 * Supplies a paged grid with rows from the stored procedure Qp_QuerySaleInfoFx, filtered by the
 * caller's page parameters plus the signed-in user's ID, and registers twelve columns as summary
 * items.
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
    public class StatSaleInfoFxDataSource : XWDbPagerDataSource
    {
        public StatSaleInfoFxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Overwrites any OperatorId the caller sent with the current user's ID; since the
            // field holds the passed-in object, the caller's parameters gain this key too.
            queryParams["OperatorId"] = UserInfo.UserID;

        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Ignores the supplied dbHelper and hands the whole parameter set, OperatorId
            // included, to the procedure by name.
            return AppUtilsFunction.ExecuteProcedure("Qp_QuerySaleInfoFx", queryParams);

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("xssr");
            items.Add("thsr");
            items.Add("srhj");
            items.Add("bqsr");
            items.Add("xscb");
            items.Add("thcb");
            items.Add("srcb");
            items.Add("bqzc");
            items.Add("xsml");
            items.Add("bqlr");
            items.Add("lsthsr");
            items.Add("lsthcb");
        }
    }
}
