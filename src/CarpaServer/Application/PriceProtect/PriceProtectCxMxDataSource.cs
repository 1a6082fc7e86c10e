/*
 * Pages price-protection detail rows: the constructor stores the page parameters and forces a sort
 * value, and each query passes them to a new helper.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.PriceProtect
{
    [Serializable]
    public class PriceProtectCxMxDataSource : XWDbPagerDataSource
    {
        public PriceProtectCxMxDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Replaces any caller-supplied sort, and changes the caller's own hash because it is
            // the same object.
            this.queryParams["sort"] = "1";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var helper = new PriceProtectCxMxDataSourceHelper(dbHelper);

            return helper.DoQuery(this.queryParams);
        }
    }
}
