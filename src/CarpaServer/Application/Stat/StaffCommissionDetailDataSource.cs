/*
 * Pages staff commission detail rows through StaffCommissionDetailHelper, supplying a default
 * billType list, giving the query a long command timeout, and summing six columns in the summary
 * row.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.Stat
{
    [Serializable]
    public class StaffCommissionDetailDataSource : XWDbPagerDataSource
    {
        public StaffCommissionDetailDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            AppUtils.setDefaultValue(this.queryParams, "billType", "11,45,305,141,160,4");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var helper = new StaffCommissionDetailHelper(dbHelper);

            // This is set on the same DbHelper the helper was given, before its query runs, so the
            // longer timeout covers that query.
            dbHelper.CommandTimeout = 2000;

            return helper.DoQuery(this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("costtotal");
            items.Add("maoli");
            items.Add("sktotal");
        }
    }
}
