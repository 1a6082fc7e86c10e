/*
 * Serves paged query results by filling the caller's page parameters with the current user and
 * defaults, then running a stored procedure with them.
 */
using System;
using System.Data;

using Carpa.Web.Script;

namespace CarpaServer.PriceInfo
{
	[Serializable]
	public class StypePmPriceInfoDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
	{
		public StypePmPriceInfoDataSource(IHashObject pageParams)
			:
			base(UserInfo.ConnectionString)
		{
			// The caller's object is not copied, so the values set below are also visible through
			// pageParams.
			queryParams = pageParams;

			// The current user's id overwrites any OperatorId the caller sent.
			queryParams["OperatorId"] = UserInfo.UserID;

			queryParams.CheckSetValue("ptypeid", "");
			queryParams.CheckSetValue("usercode", "");
			queryParams.CheckSetValue("pcategoryid", "");
			queryParams.CheckSetValue("fullname", "");
			queryParams.CheckSetValue("ifupdate", 0);
			queryParams.CheckSetValue("updatesql", "");
			queryParams.CheckSetValue("updatezerosql", "");
			// Forced to 1 on every query, whatever the caller passed.
			queryParams["displayzero"] = 1;

		}
		protected override DataTable DoQuery(DbHelper dbHelper)
		{

			return AppUtilsFunction.ExecuteProcedure("Web_QueryStypePmInfo", queryParams);
		}
	}
}
