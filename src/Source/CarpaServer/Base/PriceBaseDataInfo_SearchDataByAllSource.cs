/*
 * Pager data source for price base data that hands the query to a search helper built on the
 * pager's own database helper, passing the page parameters.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class PriceBaseDataInfo_SearchDataByAllSource : XWDbPagerDataSource
    {
        public PriceBaseDataInfo_SearchDataByAllSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var handler = new PriceBaseDataInfo_SearchDataByAllHelper(dbHelper);
            return handler.DoQuery(queryParams);
        }
    }
}
