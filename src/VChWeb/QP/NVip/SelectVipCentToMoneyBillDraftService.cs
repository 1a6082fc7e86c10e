/*
 * Prepares a page that lists draft bills for a VIP points-to-money bill. Initialize resolves the
 * branch to use and its full name, builds a paged data source from the page parameters, and sets
 * the start and end dates both to the current date. It also records whether branches are enabled
 * and which unit selector to use. The data source copies a fixed set of filter values and then
 * runs the procedure Web_QueryVipCentToMoneyBillDraftBill for each page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Ajax;
using CarpaServer.Vch;
using CarpaServer.XiWa;
using System.Web.SessionState;
using System.Web.Security;
using System.Net.Mail;
using CarpaServer.Common;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.Logging;
using Carpa.Web.Resources;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Form;
using Carpa.Web.Mailing;


namespace CarpaServer.QP.Nvip
{
    public class SelectVipCentToMoneyBillDraftService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // A null or empty "stypeid" page parameter falls back to the user's own StypeID, so
            // the page always starts with a branch selected.
            string stypeid = string.IsNullOrEmpty(PageParams.GetValue<string>("stypeid")) ? UserInfo.StypeID : PageParams.GetValue<string>("stypeid");
            Context["stypeid"] = stypeid;
            Context["sfullname"] = AppUtils.GetBaseFullName("stype", stypeid);

            Context["FillSelectDraftBillDs"] = new VipCentToMoneyBillDraftBillDataSource(PageParams);
            Context["userDeRowCount"] = UserInfo.UserDeRowCount;

            //获取当前日期作为单据起止日期
            Context["startDate"] = AppUtils.GetCruDate();
            Context["endDate"] = AppUtils.GetCruDate();

            //是否启用分支机构
            Context["userstype"] = SysData.IfSType;
            // With BtypeAll on, the page uses the "rtbtype" selector, and otherwise "rtjtype".
            Context["btypeName"] = (UserConfig.BtypeAll) ? "rtbtype" : "rtjtype";
        }
    }


    /// <summary>
    /// 填充单据的数据源
    /// </summary>
    [Serializable]
    public class VipCentToMoneyBillDraftBillDataSource : XWDbPagerDataSource
    {
        public VipCentToMoneyBillDraftBillDataSource(IHashObject data)
            : base(UserInfo.ConnectionString)
        {
            // Only these keys are copied to the query, so any other page parameter never reaches
            // the procedure. The dates are passed on as objects, without any string conversion.
            queryParams["startdate"] = data["startdate"];
            queryParams["enddate"] = data["enddate"];
            queryParams["vipcardcode"] = data.GetValue<string>("vipcardcode");
            queryParams["stypeid"] = data.GetValue<string>("stypeid");
            queryParams["etypeid"] = data.GetValue<string>("etypeid");
            queryParams["dtypeid"] = data.GetValue<string>("dtypeid");
            queryParams["btypeid"] = data.GetValue<string>("btypeid");
            queryParams["billcode"] = data.GetValue<string>("billcode");
            // operatorid comes from the session and not from the request, so the caller can't
            // choose whose bills are listed.
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure gets the filters exactly as collected in the constructor.
            return dbHelper.ExecuteProcedure("Web_QueryVipCentToMoneyBillDraftBill", queryParams);
        }
    }
}
