/*
 * Builds the department daily report result page. Initialize assembles a comma-separated list of
 * bill type IDs from the product name and system settings, stores it in the page context and the
 * page parameters, and creates the paged data source. The source asks ReportSwitchHelper whether
 * switch C04003 is on and runs the query through it. It falls back to calling
 * Web_QueryMoneyDepartmentList directly when the switch is off, throws, or returns nothing.
 * Summary totals cover the amount columns, and their n-prefixed counterparts only under certain
 * currency settings.
 */
using System;
using AjaxPro;
using CarpaServer.Common;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using System.Data.SqlClient;
using Carpa;
using CarpaServer.Help;

namespace CarpaServer.Account
{
    /// <summary>
    /// “部门日报表”查询结果表。Service . 
    /// </summary>
    [NeedLogin]
    public class DepartmentHkListService : PageService
    {
        /// <summary>
        /// 页面初始化方法，用来初始化页面显示数据。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //默认gridbilltypeids
            string strBillTypeids = "4,11,305,45,141,115,116,148,149,93,85,159,160,167,168,172,189,181,312,215,450,424,426"; // bug[39837]调整收付款单新增自定义详情列。
            // A matching product name replaces the default list with a shorter one. The optional
            // IDs below are appended to whichever list was chosen.
            if (AppUtils.productName == "V1") strBillTypeids = "4,11,305,45,141,115,116,93,85,159,160,189,181,312,215,450,424,426";
            if (SysData.Assets == 1)
                strBillTypeids += ",213";

            //是否启用了发票
            if (SysData.IsInvoice)
                strBillTypeids += ",405";

            //是否启用组合组装
            if (SysData.CombinAtionProduct)
                strBillTypeids += ",12,46";
            // The context copy is taken before the expensetoar check. So 36 is appended only to
            // the parameter sent to the query, not to the page's BillTypeids.
            this.Context["BillTypeids"] = "" + strBillTypeids;
            this.Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
            //WEB_20131112_01 付款单转应付单进后台判断
            if (SysData.expensetoar == 1)
            {
                strBillTypeids += ",36";
            }
            PageParams["billtypeId"] = "" + strBillTypeids;
            this.Context["list"] = new DepartmentHkListDataSource(PageParams);
        }
    }

    /// <summary>
    /// 部门日报表查询结果表数据源
    /// </summary>
    [Serializable]
    public class DepartmentHkListDataSource : XWDbPagerDataSource
    {
        public DepartmentHkListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // szOrderBy is cleared each time the source is created, so the query starts with no
            // sort order from the page.
            this.queryParams["szOrderBy"] = "";
        }
        /// <summary>
        /// 从数据库里获取数据
        /// </summary>
        /// <param name="dbHelper">SQL Server 数据库访问对象</param>
        /// <returns>表格中的数据记录</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // OperatorID is overwritten with the logged-in user on every query.
            queryParams["OperatorID"] = UserInfo.UserID;
            //增加切换
            bool flag = false;
            DataTable dttran = null;
            try
            {
                if (ReportSwitchHelper.Switch("C04003"))
                    dttran = ReportSwitchHelper.Exec("C04003", "Web_QueryMoneyDepartmentList", queryParams, true);
                else
                    flag = true;
            }
            catch
            {
                // Any exception from the switch helper is caught here, and the direct procedure
                // call is used instead.
                flag = true;
            }
            if (flag || dttran == null)
                return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyDepartmentList", queryParams);

            return dttran;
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

            // The n-prefixed columns are also totalled when a currency is selected (cid non-zero)
            // or multi-currency is off. For example, cid 0 with multi-currency on totals only the
            // first eight columns.
            if (this.queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)//选币种和不启用多币种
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
