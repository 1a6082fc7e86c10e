/*
 * Feeds a paged staff commission report by passing the stored page parameters to
 * StaffCommissionPtypeHelper, with a raised command timeout, and totals the same seven columns as
 * StaffCommissionDataSource.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
namespace CarpaServer.Stat
{
    [Serializable]
    public class StaffCommissionPtypeDataSource : XWDbPagerDataSource
    {
        public StaffCommissionPtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // This default bill-type list leaves out 215 and never gains the combination-product
            // types that StaffCommissionDataSource appends.
            AppUtils.setDefaultValue(this.queryParams, "billType", "11,45,305,141,160,4");
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.CommandTimeout = 2000;
            StaffCommissionPtypeHelper helper = new StaffCommissionPtypeHelper(dbHelper);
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
