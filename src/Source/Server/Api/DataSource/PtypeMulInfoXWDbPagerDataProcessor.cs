/*
 * Paged data source that hands its page parameters to a Custom_PtypeMulInfoBtypeHelper built on
 * the pager's DbHelper and returns that helper's table. It connects with
 * AppUtils.ConnectionString.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeMulInfoXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        public PtypeMulInfoXWDbPagerDataProcessor(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            Custom_PtypeMulInfoBtypeHelper ptypeHelper = new Custom_PtypeMulInfoBtypeHelper(dbHelper);
            return ptypeHelper.DoQuery(queryParams);
        }
    }
}
