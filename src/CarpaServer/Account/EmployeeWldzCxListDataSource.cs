/*
 * Feeds a pager with rows from Web_QueryEmployeeWldzList for the current user. DoQuery tries the
 * report-switch route for key C04001 first and otherwise runs the same procedure through the
 * supplied dbHelper. AddSummaryItems lists the columns to total.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Framework;
using CarpaServer;
using CarpaServer.Report;
using AjaxPro;
using CarpaServer.Help;

namespace CarpaServer.Account
{
    [Serializable]
    public class EmployeeWldzCxListDataSource : XWDbPagerDataSource
    {
        public EmployeeWldzCxListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // btypeid is always overwritten with "00000", whatever the page passed in.
            queryParams["btypeid"] = "00000";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            bool isException = false;
            DataTable dt = null;
            try
            {
                if (ReportSwitchHelper.Switch("C04001"))
                    dt = ReportSwitchHelper.Exec("C04001", "Web_QueryEmployeeWldzList", queryParams,true);
                else
                    isException = true;
            }
            catch
            { isException = true; }
            // A disabled switch, a swallowed exception or a null result falls back to the direct
            // call, and its table is returned as is.
            if (isException || dt == null)
                dt = dbHelper.ExecuteProcedure("Web_QueryEmployeeWldzList", queryParams);
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("araptotal00");
            items.Add("araptotal1");
            items.Add("araptotal2");
            items.Add("ysye");
            // Same currency rule as the totals above: the n-prefixed columns are added unless
            // foreign currency is on and cid is 0.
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
