/*
 * Pages lend and borrow balances by running the Web_QueryLendIniNew procedure with the caller's
 * page parameters, pinned to the current operator, and totals the borrow and lend columns in the
 * summary row.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.LendBorrow
{
    [Serializable]
    public class LendPagerSource : XWDbPagerDataSource
    {
        public LendPagerSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            // The btypeid, ktypeid and typeid values are set to empty strings after the copy, so
            // any values the caller sent for them are discarded.
            queryParams["btypeid"] = "";
            queryParams["ktypeid"] = "";
            queryParams["typeid"] = "";
            queryParams.CheckSetValue("Stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryLendIniNew", queryParams);
        }


        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("borrow");
            items.Add("lend");
            items.Add("bfullname", "合计");
        }
    }
}
