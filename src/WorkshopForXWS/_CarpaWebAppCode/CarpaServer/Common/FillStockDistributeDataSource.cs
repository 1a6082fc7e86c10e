/*
 * Serves paged rows to a grid by handing the stored page parameters to a helper for each query,
 * and sums qty and virtualqtysql.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Common
{
    [System.Serializable]

    public class FillStockDistributeDataSource : XWDbPagerDataSource
    {
        public FillStockDistributeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }


        #region 合计

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("virtualqtysql");
        }

        #endregion


        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            // A new helper is built on each call so that it uses the DbHelper passed in for that
            // query.
            FillStockDistributeDataSourceHelper helper = new FillStockDistributeDataSourceHelper(dbHelper);

            return helper.DoQuery(queryParams);

        }

    }
}
