/*
 * Serves paged repair-material rows by handing the page parameters, with billnumberid forced to
 * -1, to AppUtilsFunction.ExecuteProcedure under the procedure name Web_QueryRepairingCarMaterial.
 * It registers qty, total and discounttotal as summary items.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairMaterial : XWDbPagerDataSource
    {
        public RepairMaterial(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Any billnumberid the caller put in pageParams is overwritten here.
            queryParams["billnumberid"] = -1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryRepairingCarMaterial", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("discounttotal");
        }
    }
}
