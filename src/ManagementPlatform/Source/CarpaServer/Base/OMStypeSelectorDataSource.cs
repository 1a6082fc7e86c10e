/*
 * Feeds a selector by running an inventory-search stored procedure on the supplied helper, with a
 * single text filter taken from the page parameters.
 */
using System;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class OMStypeSelectorDataSource : XWDbPagerDataSource
    {
        public OMStypeSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // Called with an empty default before the query value is read, because the next line
            // calls ToString on it.
            queryParams.CheckSetValue("query", string.Empty);
            dbHelper.AddParameter("@Query", queryParams["query"].ToString());

            return dbHelper.ExecuteProcedure("Gp_OM_SelectInventory");
        }
    }
}
