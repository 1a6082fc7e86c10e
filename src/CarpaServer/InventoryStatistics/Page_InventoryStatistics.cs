/*
 * Supplies paged inventory statistics rows and the columns to total. The constructor keeps the
 * page parameters and adds the current user's ID. DoQuery first tries the report switch path for
 * key "K03009". If that path is off, throws or returns null, it runs the Web_InventoryStatistics
 * procedure directly with the same parameters. AddSummaryItems names the columns the pager totals.
 */
using System.Data;
using System;
using System.Web;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Utils.Controls;

namespace CarpaServer.InventoryStatistics
{
    /// <summary>
    /// 库存统计的数据源
    /// </summary>
    [Serializable]
    public class InventoryStatisticsDataSource : XWDbPagerDataSource
    {


        public InventoryStatisticsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Overwrites any "opratorid" the page sent, so results always follow the logged-on
            // user.
            queryParams["opratorid"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            bool isNative = false;
            DataTable ret = null;
            try
            {
                // An exception here is swallowed and treated like a switched-off path, so the
                // direct procedure still runs.
                if (CarpaServer.Help.ReportSwitchHelper.Switch("K03009"))
                    ret = CarpaServer.Help.ReportSwitchHelper.Exec("K03009", "Web_InventoryStatistics", queryParams, false);
                else
                    isNative = true;
            }
            catch { isNative = true; }

            return (isNative || ret == null) ? AppUtilsFunction.ExecuteProcedure("Web_InventoryStatistics", queryParams) : ret;
        }
        /// <summary>
        /// 重写汇总计算方法，传入所有参与汇总计算的列名。
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            // Only these four columns are totaled.
            items.Add("qty");
            items.Add("jstype");
            items.Add("jyl");
            items.Add("totalcost");

        }
    }
}
