/*
 * Serves paged repair-item rows. The constructor keeps the caller's parameters and sets
 * billnumberid to -1, DoQuery passes them to the Web_QueryRepairingItems procedure through
 * AppUtilsFunction.ExecuteProcedure, and standardmanhour, total and discounttotal are registered
 * as summary items.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairItem : XWDbPagerDataSource
    {
        public RepairItem(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["billnumberid"] = -1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryRepairingItems", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("standardmanhour");
            items.Add("total");
            items.Add("discounttotal");
        }
    }
}
