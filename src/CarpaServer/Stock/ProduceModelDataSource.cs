/*
 * Pages a query on the user's connection string. Each DoQuery call passes the caller's page
 * parameters, unchanged, to a new ProduceModelDataSourceHelper and returns its table.
 */
namespace CarpaServer.Stock
{
    using System;
    using Carpa.XiWa.Script;

    [Serializable]
    public class ProduceModelDataSource : XWDbPagerDataSource
    {
        public ProduceModelDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            ProduceModelDataSourceHelper helper = new ProduceModelDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
