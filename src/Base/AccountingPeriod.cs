/*
 * Pages the rows of the stored procedure Gp_OM_GetInventoryProduct, passing the caller's
 * parameters through.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.BLL;
using CarpaServer.Utils;
namespace CarpaServer.Base
{
    [Serializable]
    public class AccountingPeriodPagerSource : XWDbPagerDataSource
    {

        public AccountingPeriodPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing or empty inventoryid becomes 1, written into the shared parameter object
            // itself, so the procedure always gets that key.
            if (queryParams.GetValue<string>("inventoryid", string.Empty).Equals(""))
                queryParams["inventoryid"] = 1;
            DataTable dt = dbHelper.ExecuteProcedure("Gp_OM_GetInventoryProduct", queryParams);
            return dt;
        }
    }
}
