/*
 * Pages commission line rows by filling the caller's parameter hash with fixed sort, zero-display,
 * operator and type entries and handing it to a stored procedure. The summary totals qty and
 * total, and adds costtotal for two type codes.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Commission
{
    [Serializable]
    public class BCommissionLineDataSource : XWDbPagerDataSource
    {
        public BCommissionLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The caller's hash is kept by reference, so the keys written below also appear in the
            // object the caller passed in.
            queryParams = pageParams;
            queryParams["sortfield"] = ""; 
            queryParams["sorttype"] = " ASC";
            queryParams["showZero"] = 1;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["mType"] = queryParams["type"];
            // BtypeAll becomes 1 only when GetBtypeAll("cg") returns exactly "3", otherwise 0.
            queryParams["BtypeAll"]=AppUtils.GetBtypeAll("cg")=="3"?1:0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_BCommissionLineQuery", queryParams);

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            // costtotal is summed only when type is "WB" or "WK"; any other code gets just qty and
            // total.
            if (queryParams["type"].ToString() == "WB" || queryParams["type"].ToString() == "WK")
            {
                items.Add("costtotal");
            }
        }
    }
}
