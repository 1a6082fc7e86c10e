/*
 * Pages stock data by passing the caller's parameters unchanged to
 * StockFingerStarBaseDataSourceHelper, which runs the query on the pager's DbHelper.
 * AddSummaryItems is not overridden, and no defaults are set.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Service
{
    [Serializable]
    public class StockFingerStarBaseSource : XWDbPagerDataSource
    {
        public StockFingerStarBaseSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StockFingerStarBaseDataSourceHelper helper = new StockFingerStarBaseDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
