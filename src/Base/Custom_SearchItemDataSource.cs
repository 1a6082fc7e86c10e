/*
 * Builds a paged data source on the application connection string. Its query step hands the stored
 * page parameters to a helper that wraps the database helper supplied by the base class.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Utils;
using Carpa.XiWa.Script;
using Carpa.XiWa;

namespace CarpaServer.Base
{
    [Serializable]
    public class Custom_SearchItemDataSource : XWDbPagerDataSource
    {
        public Custom_SearchItemDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is created for each query and bound to the DbHelper passed in.
            Custom_SearchItemDataSourceHelper helper = new Custom_SearchItemDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
