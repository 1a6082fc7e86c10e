/*
 * Pages the results of the Qp_Web_InsuranceBillQuery stored procedure, sending it the caller's
 * page parameters with OperatorID set to the current user, and names three result columns as
 * summary items.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

using CarpaServer.Help;
namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class InsurancebillDataSource : XWDbPagerDataSource
    {
        public InsurancebillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // This is set after the assignment above, so it replaces any OperatorID the caller put
            // in pageParams.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        #region DataMember

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_InsuranceBillQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
            items.Add("ManHourInsuranceTotal");
            items.Add("PTypeInsuranceTotal");
        }

        #endregion
    }
}
