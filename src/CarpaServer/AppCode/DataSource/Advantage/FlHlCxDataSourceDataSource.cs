/*
 * Paged data source that stores the page parameters and hands the actual query to
 * FlHlCxDataSourceDataSourceHelper.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
namespace CarpaServer.Advantage
{
    [Serializable]
    public class FlHlCxDataSourceDataSource : XWDbPagerDataSource
    {
        public FlHlCxDataSourceDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // A new helper is built on each query around the DbHelper supplied by the pager.
            FlHlCxDataSourceDataSourceHelper helper = new FlHlCxDataSourceDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }


    }
}
