/*
 * Hands the page's query parameters, with sort forced to "1", to FlHlCxMxDataSourceHelper and
 * returns its table to the paged grid; no summary columns are added here.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Advantage
{
    [Serializable]
    public class FlHlCxMxDataSource : XWDbPagerDataSource
    {
        public FlHlCxMxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;            
            this.queryParams["sort"] = "1";
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            FlHlCxMxDataSourceHelper helper = new FlHlCxMxDataSourceHelper(dbHelper);

            return helper.DoQuery(queryParams);
        }
    }
}
