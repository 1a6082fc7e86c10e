/*
 * Pages the ERP-versus-WdShop order comparison by passing the bill type, the mismatch-only flag
 * and a date range to the Gp_WdErpOrderCompare procedure.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.WdShop
{
    [System.Serializable]
    public class WdErpOrderComparePagerSource : XWDbPagerDataSource
    {
        public WdErpOrderComparePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable datatable = null;

            dbHelper.AddParameter("@billtype", queryParams.GetValue<int>("billtype", 0));
            dbHelper.AddParameter("@IsDif", queryParams.GetValue<bool>("shownotmatch", true));
            // When a date is missing, the range defaults to today through tomorrow as short date
            // strings in the server culture. For example, a run on 3 March sends 3 March and 4
            // March.
            dbHelper.AddParameter("@startdate", queryParams.GetValue<string>("startdate", DateTime.Now.ToShortDateString().ToString()));
            dbHelper.AddParameter("@enddate", queryParams.GetValue<string>("enddate", DateTime.Now.AddDays(1).ToShortDateString().ToString()));
            datatable = dbHelper.ExecuteProcedure("Gp_WdErpOrderCompare");
            return datatable;
        }
    }
}
