/*
 * Backs a paged query that runs the Web_QueryEmployeeWldzLine stored procedure with the caller's
 * page parameters plus a few fixed values, and declares which result columns get summary totals.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;


namespace CarpaServer.Account
{
    [Serializable]
    public class EmployeeWldzCxLineDataSource : XWDbPagerDataSource
    {
        public EmployeeWldzCxLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept and changed in place, so usercode and fullname
            // are always sent blank and ShowZero as 0, whatever the page supplied.
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["ShowZero"] = 0;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryEmployeeWldzLine", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("araptotal00");
            items.Add("araptotal1");
            items.Add("araptotal2");
            items.Add("ysye");
            // A missing cid counts as 0, so the second set of four columns is added only when cid
            // is nonzero or the system is not in foreign-currency mode.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("naraptotal00");
                items.Add("naraptotal1");
                items.Add("naraptotal2");
                items.Add("nysye");
            }
        }
    }
}
