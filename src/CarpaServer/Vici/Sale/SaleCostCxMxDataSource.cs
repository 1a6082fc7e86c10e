/*
 * Serves the paged sales cost detail list by passing the query parameters to
 * SaleCostCxMxDataSourceHelper, and totals qty, profit and sharefee.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaERP;
namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleCostCxMxDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
	{
        public SaleCostCxMxDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

		//生成DataTable数据
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
            // A new helper is created for each query, bound to the DbHelper the pager passes in.
            SaleCostCxMxDataSourceHelper dsHelper = new SaleCostCxMxDataSourceHelper(dbHelper);
            return dsHelper.DoQuery(queryParams);
		}

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("qty");

            items.Add("profit");

            items.Add("sharefee");
        }
    }
}
