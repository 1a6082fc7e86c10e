/*
 * Pages the rows of the Web_QueryRepairMaterial stored procedure, passing the caller's parameters
 * through unchanged. It asks the pager to total the qty, total and discounttotal columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Logic;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairMaterials : XWDbPagerDataSource
    {
        public RepairMaterials(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryRepairMaterial", queryParams);
        }

         public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
         {
             items.Add("qty");
             items.Add("total");
             items.Add("discounttotal");
         }
    }
}
