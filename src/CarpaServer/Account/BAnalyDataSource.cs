/*
 * Supplies the rows and summed columns for an analysis list. The constructor reuses the page's
 * parameter hash and adds the current user ID and a zero flag. DoQuery sends that hash to the
 * stored procedure "Web_QueryBTypeAnalyseListLine". When report switch "F05005" is on, it goes
 * through the switch helper. When the switch is off, that path throws, or it returns null, the
 * procedure is called directly.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.MySafeCenter;
using CarpaServer.Help;

namespace CarpaServer.Account
{
    /// <summary>
    /// 指标分析账本数据源类。
    /// </summary>
    [Serializable]
    public class BAnalyDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 初始化 <see cref="BAnalyDataSource"/> 类的新实例。
        /// </summary>
        /// <param name="pageParams">提供BP页 "_myhash_" 的基本属性及查询参数。</param>
        public BAnalyDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's hash is shared rather than copied, so the keys written below also appear
            // in the caller's object.
            this.queryParams = pageParams;
            this.queryParams["operatorId"] = UserInfo.UserID;
            this.queryParams["flag"] = 0;
        }

        /// <summary>
        /// 执行查询。
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set when the direct procedure call must be used, either because the switch is off or
            // because Exec threw.
            bool flag = false;
            DataTable table = null;
            try
            {
                if (ReportSwitchHelper.Switch("F05005"))
                    table = ReportSwitchHelper.Exec("F05005", "Web_QueryBTypeAnalyseListLine", queryParams, true);
                else
                    flag = true;

            }
            catch
            {
                flag = true;
            }
            // For example, if the switch is on but Exec returns null, flag stays false and the
            // null check still forces the direct call.
            if (flag || table == null)
                return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeAnalyseListLine", this.queryParams);
            else
                return table;
        }

        /// <summary>
        /// 添加求和项。
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Registers eight result columns to be summed.
            items.Add("saleincome");
            items.Add("salecost");
            items.Add("maoli");
            items.Add("otherincome");
            items.Add("expense");
            items.Add("backmoney");
            items.Add("rebackincome");
            items.Add("bqmaoli");
        }
    }
}
