/*
 * Pages the Web_QueryPTypeJXQ query for the current operator in a fixed ascending b.usercode order
 * and totals qty and total. It uses the K03014 report switch when that route is available.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;
using CarpaServer.Help;

namespace CarpaServer.Stock
{
    [Serializable]
    public class PTypeJxqCxDataSource : XWDbPagerDataSource
    {
        public PTypeJxqCxDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These assignments overwrite any sortfield, sorttype, OperatorId or isLoginHit the
            // caller passed, so callers cannot change the sort order.
            queryParams["sortfield"] = "b.usercode";
            queryParams["sorttype"] = "asc";
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["isLoginHit"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            bool invalid = false;
            DataTable tb = null;
            try
            {
                // A disabled K03014 switch, any exception or a null table falls back to running
                // the procedure directly with the same parameters.
                if (ReportSwitchHelper.Switch("K03014"))
                    tb = ReportSwitchHelper.Exec("K03014", "Web_QueryPTypeJXQ", queryParams, true);
                else
                    invalid = true;
            }
            catch
            {
                invalid = true;
            }

            if (invalid || (tb == null))
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeJXQ", queryParams);
            else
                return tb;
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
        }
    }
}
