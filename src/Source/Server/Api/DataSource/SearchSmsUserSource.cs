/*
 * Paged data source for searching SMS users. DoQuery wraps the pager's DbHelper in a
 * SearchSmsUserSourceHelper and returns the table that helper builds from the page parameters.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class SearchSmsUserSource : XWDbPagerDataSource
    {
        public SearchSmsUserSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SearchSmsUserSourceHelper smsSourceHelper = new SearchSmsUserSourceHelper(dbHelper);
            return smsSourceHelper.DoQuery(queryParams);
        }
    }
}
