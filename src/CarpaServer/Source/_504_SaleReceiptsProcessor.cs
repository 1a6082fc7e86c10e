/*
 * Pages the sale receipt list by passing the request parameters unchanged to the
 * WEB_Sale_SaleReceiptsList procedure, and asks for totals of four money columns.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Sale
{
	/// <summary>
	/// 销售单数据源
	/// </summary>
	[Serializable]
	public class SaleReceiptsDataSoruce : XWDbPagerDataSource
	{

		public SaleReceiptsDataSoruce(Carpa.Web.Script.IHashObject pageParams)
			: base(CarpaServer.UserInfo.ConnectionString)
		{
			// Unlike the other data sources, this one adds no user ID to the parameters.
			queryParams = pageParams;
		}

		protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("WEB_Sale_SaleReceiptsList", queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("sum_totalmoney");
			items.Add("sum_preferencemoney");
            items.Add("sum_settledmoney");
            items.Add("sum_nonsettledmoney");
		}

    }
}
