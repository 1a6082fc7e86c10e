/*
 * Pages commission detail rows from Web_NewJCommissionDetailQuery. The constructor takes the
 * caller's parameter object and fixes the sort, operator and type keys; DoQuery adds the reporting
 * flag and passes the whole object to the procedure.
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

using CarpaServer.Common;

namespace CarpaServer.Commission
{
    [Serializable]
    public class JCommissionDetailDataSource : XWDbPagerDataSource
    {
        public JCommissionDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The sort is fixed to BillCode ascending, replacing any sort the caller supplied.
            queryParams["sortfield"] = "BillCode";
            queryParams["sorttype"] = "asc";
            queryParams["OperatorID"] = UserInfo.UserID;
            // mtype copies the caller's type value, and Jtype is always 2.
            queryParams["mtype"] = queryParams["type"];
            queryParams["Jtype"] = 2;
            queryParams.CheckSetValue("dealbtypeid", string.Empty);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The flag is read on each query, not in the constructor, so the procedure gets the
            // current IsReporting state as 1 or 0.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_NewJCommissionDetailQuery", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("costtotal");
        }
    }
}
