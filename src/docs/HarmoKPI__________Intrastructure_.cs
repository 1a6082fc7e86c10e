/*
 * Serves a paged list of employee bills by passing the page parameters to EmpLiftBillHelper. A
 * default list of bill type codes is used when none is given, and qty, totals, costs, maoli and
 * sktotal are summed.
 */
namespace CarpaServer.Stat
{
    using System;
    using System.Data;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;

    [Serializable]
    public class EmpLiftBillDataSource : XWDbPagerDataSource
    {
        public EmpLiftBillDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            AppUtils.setDefaultValue(this.queryParams, "billType", "11,45,305,141,160,4,215");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            EmpLiftBillHelper helper = new EmpLiftBillHelper(dbHelper);
            // A 2000 command timeout is set on the dbHelper before the helper, which was built
            // with that same dbHelper, runs its query.
            dbHelper.CommandTimeout = 0x7d0;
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
