/*
 * Returns the rows of Web_QueryPTypeBZQ. It takes them from the switched report path when that
 * path is on and yields a table, and otherwise calls the stored procedure directly. The
 * constructor fixes sorting, the operator and the login flag, and passes the user's values as
 * defaults for ptypeid, ktypeid and stypeid before DoQuery runs.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Help;

namespace CarpaServer.Stock
{
    [Serializable]
    public class PTypeBzqCxDataSource : XWDbPagerDataSource
    {
        public PTypeBzqCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString) 
        {
            queryParams = pageParams;

            // Sorting is forced to b.usercode ascending, replacing any sort the caller asked for.
            queryParams["sortfield"] = "b.usercode";
            queryParams["sorttype"] = "asc";
            AppUtils.setDefaultValue(queryParams, "ptypeid", UserInfo.PublicManPty);
            AppUtils.setDefaultValue(queryParams, "ktypeid", UserInfo.PublicManKty);
            queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);

            queryParams["isLoginHit"] = 0;

        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            bool flag_errOrNull = false;
            DataTable itemTable = null;
            try
            {
                // The direct call below runs when switch K03015 is off, when the switched call
                // throws, or when it returns null. The same queryParams are used in every case.
                if (ReportSwitchHelper.Switch("K03015"))
                    itemTable = ReportSwitchHelper.Exec("K03015", "Web_QueryPTypeBZQ", queryParams, true);
                else
                    flag_errOrNull = true;
            }
            catch
            {
                flag_errOrNull = true;
            }
            if (flag_errOrNull || itemTable == null)
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeBZQ", queryParams);
            else
                return itemTable;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
        }

    }
}
