/*
 * Serves a paged ledger query by handing the page parameters to InExpLineHelper on each DoQuery,
 * and totals three columns.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    /// <summary>
    /// 收支流水账数据源
    /// </summary>
    [Serializable]
    public class InExpLineDataSource : XWDbPagerDataSource
    {
        public InExpLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // usercode and fullname are blanked on construction, replacing any values the page
            // supplied.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            InExpLineHelper helper = new InExpLineHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("bytotal");
            items.Add("ljtotal");
            items.Add("kztotal");
        }
    }
}
