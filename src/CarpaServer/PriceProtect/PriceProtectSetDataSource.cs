/*
 * Supplies paged rows by handing the page parameters kept at construction to a
 * PriceProtectSetDataSourceHelper bound to the pager's DbHelper.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
namespace CarpaServer.PriceProtect
{
    [Serializable]
    public class PriceProtectSetDataSource : XWDbPagerDataSource
    {
        public PriceProtectSetDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A fresh helper is built on each query, tied to that call's DbHelper.
            PriceProtectSetDataSourceHelper helper = new PriceProtectSetDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
