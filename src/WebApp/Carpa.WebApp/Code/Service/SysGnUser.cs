/*
 * Paged data source over Web_QuerySysGnUseCount that stamps the current user as OperatorId at
 * construction. On each query it passes the base class IsReporting flag as 1 or 0.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Service
{
	[Serializable]
	public class SysGnUseCountDataSource : XWDbPagerDataSource
	{
		public SysGnUseCountDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
			this.queryParams["OperatorId"] = UserInfo.UserID;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			this.queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);

			return dbHelper.ExecuteProcedure("Web_QuerySysGnUseCount", this.queryParams);
		}		
	}
}
