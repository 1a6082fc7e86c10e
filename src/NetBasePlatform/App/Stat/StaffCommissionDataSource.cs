/*
 * Feeds a paged staff commission report: the constructor stores the page parameters and fills in a
 * default bill-type list, and each query runs through StaffCommissionHelper on the same DbHelper
 * with a raised command timeout, after which the seven listed columns are totaled in the summary.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
namespace CarpaServer.Stat
{
    [Serializable]
    public class StaffCommissionDataSource : XWDbPagerDataSource
    {
        public StaffCommissionDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            string billType="11,45,305,141,160,4,215";
            // With the combination-product setting on, the default list becomes
            // "11,45,305,141,160,4,215,12,46".
            if (SysData.CombinAtionProduct) {
                billType += ",12,46";
            }
            AppUtils.setDefaultValue(this.queryParams, "billType", billType);
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.CommandTimeout = 2000;
            StaffCommissionHelper helper = new StaffCommissionHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("costtotal");
            items.Add("maoli");
            items.Add("lifttotal");
            items.Add("sktbotal");
        }
    }
}
