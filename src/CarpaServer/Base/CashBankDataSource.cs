using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;

using System.Data.SqlClient;
using System.Data.Common;
using System.Data;

namespace CarpaServer.Base
{
    /// <summary>
    /// 现金银行账的数据提供者
    /// </summary>
    [Serializable]
    public class CashBankDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 现金银行账 构造 的描述.
        /// </summary>
        /// <param name="pageParams">The page params.</param>
        public CashBankDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

        }

        /// <summary>
        /// Does the query.(按DbHelper直接操作单据数据 完成数据查询操作)
        /// </summary>
        /// <param name="dbHelper">数据库访问操作帮助对象</param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // The query runs through a CashBankHelper bound to the DbHelper this data source
            // received.
            CashBankHelper cashbank = new CashBankHelper(dbHelper);
            return cashbank.DoQuery(queryParams);
        }

        /// <summary>
        /// 告知页面要显示的 总计字段
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These five names are the only fields the page totals. They must stay in step with
            // the column names in the table CashBankHelper.DoQuery returns.
            items.Add("totalmoney");
            items.Add("totalinmoney_ar");
            items.Add("totalmoney_ar");
            items.Add("totalinmoney_ap");
            items.Add("totalmoney_ap");
        }
    }
}
