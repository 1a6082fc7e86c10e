/*
 * Pages the rows a stored procedure returns, passing it the page parameters plus the current
 * user's ID.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
	[Serializable]
	public class PerformanceDistributionDataSource : XWDbPagerDataSource
	{
		private IHashObject bid = new HashObject();

		public PerformanceDistributionDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;

			// This also writes into the caller's pageParams object, because queryParams refers to
			// that same object.
			queryParams["OperatorId"] = UserInfo.UserID;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return dbHelper.ExecuteProcedure("Web_QueryPerformanceDistributionBill",this.queryParams);  
		}
	}
}
