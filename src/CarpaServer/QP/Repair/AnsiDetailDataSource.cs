/*
 * Supplies the paged detail rows for the man-hour unit-price profit report. The constructor keeps
 * the page parameters, DoQuery builds a helper around the framework-supplied DbHelper and returns
 * its table for those parameters, and AddSummaryItems names the columns to be totalled.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Services;
using Carpa.XiWa.View;
using Carpa.XiWa.Script;
using Carpa.XiWa.UI.HtmlControls;
using AjaxPro;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// RepairItemsAnsiDetailDataSource 工时单价利润统计报表明细数据源类
    /// </summary>
    [Serializable]
    public class RepairItemsAnsiDetailDataSource : XWDbPagerDataSource
    {
        public RepairItemsAnsiDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built for every query, so it holds no state between pages.
            RepairItemsAnsiDetailDataSourceHelper helper = new RepairItemsAnsiDetailDataSourceHelper(dbHelper);

            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Five result columns are registered for totals, with names used exactly as the
            // helper's table provides them.
            items.Add("StandardManHour");
            items.Add("CheckHour");
            items.Add("DiscountTotal");
            items.Add("CostTotal");
            items.Add("ml");

        }
    }

}
