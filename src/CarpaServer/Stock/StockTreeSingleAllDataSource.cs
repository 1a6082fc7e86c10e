/*
 * Supplies a paged data source whose constructor fixes the tree filter parameters, using
 * UserInfo.PublicManKty as strbaseid. DoQuery hands those parameters to
 * StockTreeSingleAllDataSourceHelper, which works with the query's DbHelper.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class StockTreeSingleAllDataSource : XWDbPagerDataSource
    {
        public StockTreeSingleAllDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These values overwrite any of the same keys sent by the page.
            queryParams["strflag"] = "K";
            queryParams["strbaseid"] = UserInfo.PublicManKty;
            queryParams["filterstr"] = "";
            queryParams["btypelx"] = "1";
            queryParams["ntype"] = "0";
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            StockTreeSingleAllDataSourceHelper ssads = new StockTreeSingleAllDataSourceHelper(dbHelper);
            return ssads.DoQuery(queryParams );
        }
    }
}
