/*
 * Pages rows from SelectPriceProtectDataSourceHelper, passing the page parameters through
 * unchanged, with a fresh helper per query.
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
    public class SelectPriceProtectDataSource : XWDbPagerDataSource
    {
        public SelectPriceProtectDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            // This keeps a reference, so later edits to the caller's hash reach the next query.
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var helper = new SelectPriceProtectDataSourceHelper(dbHelper);

            return helper.DoQuery(this.queryParams);
        }
    }
}
