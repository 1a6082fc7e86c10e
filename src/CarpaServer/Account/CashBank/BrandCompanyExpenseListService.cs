/*
 * Shows the expense list page. Initialize sets a date-range caption and the unit name, then
 * creates a paged data source. That source calls Web_QueryBrandCompanyExpenseList with the page
 * parameters and the current user ID, and totals the total column.
 */
using System;
using AjaxPro;
using CarpaServer.Common;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data.SqlClient;
using Carpa.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class BrandCompanyExpenseListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            this.Context["date"] = PageParams.GetValue<DateTime>("startdate").ToString("yyyy-MM-dd") + "   至   " + PageParams.GetValue<DateTime>("enddate").ToString("yyyy-MM-dd");

            // sfullname is shown as given, or as an empty string when it is absent.
            this.Context["stypeStr"] = PageParams.GetValue<string>("sfullname", "");

            this.Context["list"] = new BrandCompanyExpenseList(PageParams);
        }
    }

    [Serializable]
    public class BrandCompanyExpenseList : XWDbPagerDataSource
    {
        public BrandCompanyExpenseList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        /// <summary>
        /// 从数据库里获取数据
        /// </summary>
        /// <param name="dbHelper">SQL Server 数据库访问对象</param>
        /// <returns>表格中的数据记录</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // OperatorId is written on every query, so it always carries the logged-in user rather
            // than a value from the page parameters.
            queryParams["OperatorId"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryBrandCompanyExpenseList", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
        }
    }
}
