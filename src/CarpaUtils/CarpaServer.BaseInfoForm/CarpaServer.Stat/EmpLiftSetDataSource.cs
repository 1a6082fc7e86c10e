/*
 * Serves a paged list by handing the page parameters to an EmpLiftSetHelper built on the pager's
 * DbHelper, with no summary rows.
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

using CarpaServer;

namespace CarpaServer.Stat
{
    [Serializable]
    public class EmpLiftSetDataSource : XWDbPagerDataSource     
    {
        public EmpLiftSetDataSource(IHashObject pageParams)
            :base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            EmpLiftSetHelper helper = new EmpLiftSetHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        /// <summary>
        /// Left empty so no summary totals are registered for this list.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
