/*
 * Pages succor charge items for the current user's connection. DoQuery passes the page parameters
 * unchanged to the Qp_Web_GetAllSuccorChargeItems procedure.
 */
using System.Data;
using System;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Utility;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class SuccorChargeItemsDataSource : XWDbPagerDataSource
    {
        public SuccorChargeItemsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Unlike the other sources, no operator ID is added, so the procedure gets only what
            // the page sent.
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_GetAllSuccorChargeItems", queryParams);
        }

    }
}
