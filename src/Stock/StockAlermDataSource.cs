/*
 * Pages stock alert rows for the current user: the constructor takes the page parameters as the
 * query parameters and fixes parid and ntype, then DoQuery passes that same hash to
 * StockAlermDataSourceHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa;
namespace CarpaServer.Stock
{
    [Serializable]
    public class StockAlermDataSource : XWDbPagerDataSource
    {
        public StockAlermDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["parid"] = UserInfo.PublicManKty;  //普通用户也去数据源里面查询
            queryParams["ntype"] = "0";
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            StockAlermDataSourceHelper helper = new StockAlermDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
