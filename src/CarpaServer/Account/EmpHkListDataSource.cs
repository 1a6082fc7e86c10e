/*
 * Feeds a pager with rows from Web_QueryMoneyEtypeList for the current user. The constructor fills
 * in parameters the procedure reads. DoQuery first tries the report-switch route for key C04003
 * and falls back to running the procedure directly. AddSummaryItems names the columns to total.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Framework;
using CarpaServer;
using AjaxPro;
using System.Web;
using CarpaServer.Utils;
using CarpaServer.Help;

namespace CarpaServer.Account
{
    [Serializable]
    public class EmpHkListDataSource : XWDbPagerDataSource
    {
        public EmpHkListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // An empty btypeid becomes "00000", and a value already set passes through unchanged.
            if (string.IsNullOrEmpty(queryParams["btypeid"].ToString()))
            {
                queryParams["btypeid"] = "00000";
            }
            // OperatorID always comes from the signed-in user, overriding anything the page sent,
            // and szOrderBy is cleared.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["szOrderBy"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            bool isException = false;
            DataTable dt = null;
            try
            {
                if (ReportSwitchHelper.Switch("C04003"))
                    dt = ReportSwitchHelper.Exec("C04003", "Web_QueryMoneyEtypeList", queryParams, true);
                else
                    isException = true;
            }
            catch
            { isException = true; }
            // A disabled switch, a swallowed exception and a null table all end here, and this
            // fallback runs through AppUtilsFunction rather than the dbHelper passed in.
            if (isException || dt == null)
                return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyEtypeList", queryParams);
            else
                return dt;
        }

       
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("xs");
            items.Add("othertotal");
            items.Add("hk");
            items.Add("preferencemoney");
            items.Add("adar");
            items.Add("ar");
            items.Add("xjhk");
            items.Add("yhhk");

            // The eight n-prefixed totals join when cid is nonzero or SysData.IsForeignCurrency is
            // false, so foreign currency on with cid 0 sums only the first eight.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("nxs");
                items.Add("nothertotal");
                items.Add("nhk");
                items.Add("npreferencemoney");
                items.Add("nadar");
                items.Add("nar");
                items.Add("nxjhk");
                items.Add("nyhhk");
            }
        }
    }
}
