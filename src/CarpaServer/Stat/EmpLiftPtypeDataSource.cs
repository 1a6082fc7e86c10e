/*
 * Serves paged salesperson settlement detail rows. The constructor keeps the caller's parameters
 * and applies a default billType list. DoQuery gives those parameters to EmpLiftPtypeHelper on the
 * pager's DbHelper, and seven result columns are registered as summary items.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 业务员结算-销售结算明细查询
    /// </summary>
    [Serializable]
    public class EmpLiftPtypeDataSource : XWDbPagerDataSource
    {
        public EmpLiftPtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            AppUtils.setDefaultValue(queryParams, "billType", "11,45,305,141,160,4");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set before the helper is built, so the helper's query runs with this timeout.
            dbHelper.CommandTimeout = 2000;
            EmpLiftPtypeHelper helper = new EmpLiftPtypeHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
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
