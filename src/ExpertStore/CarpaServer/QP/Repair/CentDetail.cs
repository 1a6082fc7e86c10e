/*
 * Pages repair detail rows from the user's database through CentDetailDataSourceHelper, passing
 * the caller's parameters unchanged, and asks the pager to total the Qty and total columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Repair
{
	[Serializable]
	public class CentDetailBaseSource : XWDbPagerDataSource
	{
		public CentDetailBaseSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			CentDetailDataSourceHelper helper = new CentDetailDataSourceHelper(dbHelper);
			return helper.DoQuery(queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("Qty");
			items.Add("total");
		}
	}
}
