/*
 * Builds a paged repair list: the constructor maps page parameters onto the stored procedure's
 * names, DoQuery runs QP_web_RepairList with them, and four columns get totals.
 */
using System;
using Carpa.Web;
using Carpa.Web.Parameter;
using Carpa.Web.Script;
using Carpa.Web.Query;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Data;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairListBaseSource : XWDbPagerDataSource
    {
        public RepairListBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // pageParams is held by reference, so the keys added below also appear in the caller's
            // object.
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // Each lowercase type ID is repeated under the chv-prefixed key that the procedure
            // reads.
            queryParams["chvDtypeID"] = queryParams["dtypeid"];
            queryParams["chvEtypeID"] = queryParams["etypeid"];
            queryParams["chvBtypeID"] = queryParams["btypeid"];
            queryParams["chvKtypeID"] = queryParams["ktypeid"];
            queryParams["chvPtypeID"] = queryParams["ptypeid"];
            // When xzzd is missing, 9 is stored.
            queryParams["xzzd"] = queryParams.GetValue<int>("xzzd", 9);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_web_RepairList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These four columns get summary totals.
            items.Add("Qty");
            items.Add("TaxTotal");
            items.Add("CostTotal");
            items.Add("Maoli");
        }
    }
}
