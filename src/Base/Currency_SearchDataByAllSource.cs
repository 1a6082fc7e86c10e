/*
 * Paged data source for the general search. It keeps the page parameters as its query parameters
 * and passes them, with the pager's DbHelper, to Currency_SearchDataSourceByAllHelper, which
 * builds the result table.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 通用搜索
    /// </summary>
    [Serializable]
    public class Currency_SearchDataByAllSource : XWDbPagerDataSource
    {
        public Currency_SearchDataByAllSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is created for each query and bound to the DbHelper that the pager base
            // supplies.
            Currency_SearchDataSourceByAllHelper helper = new Currency_SearchDataSourceByAllHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
