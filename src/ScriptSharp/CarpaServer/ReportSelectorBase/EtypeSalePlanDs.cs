/*
 * Paged data source for a sale-plan selector. The constructor fixes the operator ID and flag 1
 * into the page parameters, and DoQuery calls Web_SalePlanSelector with filter, operator ID and
 * flag as positional arguments.
 */
using AjaxPro;
using Carpa;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using System;
using System.Data;
using System.Web;
using Carpa.Web.DataSources;


namespace CarpaServer.ReportSelectorBase
{
    [System.Serializable]
    public class EtypeSalePlanDs : XWDbPagerDataSource
    {

        public EtypeSalePlanDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["flag"] = 1;

        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The array order must match the procedure's parameter order.
            return dbHelper.ExecuteProcedure("Web_SalePlanSelector", new object[] { queryParams["filter"], queryParams["operatorid"], queryParams["flag"] });
        }

    }
}
