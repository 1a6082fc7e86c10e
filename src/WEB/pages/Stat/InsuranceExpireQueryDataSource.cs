/*
 * Pages an insurance expiry report through Web_QueryInsuranceExpireQuery. The page parameters are
 * passed with the current user's ID added.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class InsuranceExpireQueryDataSource : XWDbPagerDataSource
    {
        public InsuranceExpireQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // Writing the ID into the shared object replaces any OperatorId the page sent.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryInsuranceExpireQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("insurancetotal");

            // insurancetotal is registered first, then the base class adds whatever summary items
            // it supplies.
            base.AddSummaryItems(items);
        }
    }
}
