/*
 * Paged data source that keeps the caller's page parameters as its query parameters and passes
 * them, with the DbHelper it is given, to a helper class that runs the query.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{ 
    [Serializable]
    public class Custom_PlusItemDataSource : XWDbPagerDataSource
    {
        public Custom_PlusItemDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
             queryParams = pageParams;      
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            Custom_PlusItemDataSourceHelper help = new Custom_PlusItemDataSourceHelper(dbHelper);
            return help.DoQuery(queryParams);
        }
    }
}
