/*
 * Feeds a paged search to SearchExpOrComSingleDataSourceHelper using the caller's page parameters
 * with fixed search values.
 */
namespace CarpaServer.Common
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    [Serializable]
    public class SearchExpOrComSingleDataSource : XWDbPagerDataSource
    {
        public SearchExpOrComSingleDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // These assignments overwrite whatever the caller passed for these keys, so every
            // query runs with ntype "0" and all text filters empty, regardless of pageParams.
            this.queryParams["ntype"] = "0";
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["entrycode"] = "";
            this.queryParams["dwgno"] = "";
            this.queryParams["area"] = "";
            this.queryParams["type"] = "";
            this.queryParams["generaltype"] = "";
            this.queryParams["generaldwgno"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SearchExpOrComSingleDataSourceHelper helper = new SearchExpOrComSingleDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
