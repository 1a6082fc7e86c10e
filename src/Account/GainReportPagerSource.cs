/*
 * Runs the WEB_ProfitandlossReport stored procedure and returns its result table unchanged as the
 * pager's data. The constructor only fills defaults around what the caller passed.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.Web.Framework;
using Carpa.Web.Framework.HtmlHelpers;
using Carpa.XiWa.Script;
using CarpaServer.Base;
namespace CarpaServer.Account
{
    [Serializable]
    public class GainReportPagerSource : XWDbPagerDataSource
    {
        public GainReportPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // This shares the caller's hash, so the defaults written below are visible in
            // pageParams too.
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("OperatorID",UserInfo.UserID);
            this.queryParams.CheckSetValue("stypeid",UserInfo.StypeID);
            this.queryParams.CheckSetValue("period", ""); 
            // The year defaults to the current year on the server's local clock.
            this.queryParams.CheckSetValue("year", System.DateTime.Now.Year);
            this.queryParams.CheckSetValue("startdate", pageParams.GetValue<string>("startdate", string.Empty));
            this.queryParams.CheckSetValue("enddate", pageParams .GetValue<string>("enddate", string.Empty));
            this.queryParams.CheckSetValue("hidezero", 0);
            // The level is read from the caller's "leveal" key, falls back to 1, and is stored
            // under itemLeveal.
            this.queryParams.CheckSetValue("itemLeveal",pageParams .GetValue<int>("leveal", 1));  
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("WEB_ProfitandlossReport", this.queryParams); 
        }
    }
}
