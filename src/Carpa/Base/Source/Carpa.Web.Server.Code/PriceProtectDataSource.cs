/*
 * Pages price protect query results, clearing four filter keys at construction and handing the
 * query to a helper built on the pager's DbHelper.
 */
namespace CarpaServer.PriceProtect
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    [Serializable]
    public class PriceProtectCxDataSource : XWDbPagerDataSource
    {
        public PriceProtectCxDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            base.queryParams["busercode"] = "";
            base.queryParams["bfullname"] = "";
            base.queryParams["pusercode"] = "";
            base.queryParams["pfullname"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is made for each query, wrapping the DbHelper that the pager supplies.
            PriceProtectCxDataSourceHelper helper = new PriceProtectCxDataSourceHelper(dbHelper);
            return helper.DoQuery(base.queryParams);
        }
    }
}
