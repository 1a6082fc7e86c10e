/*
 * Pages every row and column of PriceNameSet with a fixed query that takes no filter.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Base
{
    [Serializable]
    public class PriceNameSetListPagerSource : XWDbPagerDataSource
    {

        public PriceNameSetListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The SQL has no WHERE clause and binds no parameters, so the result is the whole
            // table.
            return dbHelper.ExecuteSQL("SELECT *FROM PriceNameSet");
        }
    }
}
