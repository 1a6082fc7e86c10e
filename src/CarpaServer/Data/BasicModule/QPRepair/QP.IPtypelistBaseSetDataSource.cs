/*
 * Pages the rows returned by the QP_web_IPtypeList stored procedure. The constructor adds the
 * current user to the caller's page parameters and copies several filter keys to the names the
 * procedure reads. DoQuery then passes that same collection to the procedure.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class IPtypeListBaseSource : XWDbPagerDataSource
    {
        public IPtypeListBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // This runs before the copies below, so parid gets typeid as CheckSetValue leaves it.
            this.queryParams.CheckSetValue("typeid", "00000");

            this.queryParams["OperatorID"] = UserInfo.UserID;

            // Each key is copied, not moved, so both the original and the new name stay in
            // queryParams for the procedure call.
            this.queryParams["parid"] = this.queryParams["typeid"];
            this.queryParams["chvBtypeID"] = this.queryParams["btypeid"];
            this.queryParams["chvPtypeID"] = this.queryParams["ptypeid"];
            this.queryParams["chvEtypeID"] = this.queryParams["etypeid"];
            this.queryParams["chvBtypeID1"] = this.queryParams["btypeid1"];
            this.queryParams["Virtual"] = this.queryParams["vtl"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_web_IPtypeList", queryParams);
        }

        /// <summary>
        /// Registers five result columns by name as summary items.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("Qty");
            items.Add("TaxTotal");
            items.Add("InsuranceTotal");
            items.Add("CostTotal");
            items.Add("Maoli");
        }
    }
}
