/*
 * Pages the inner receivable list from Web_QueryInnerArList, with the current user as OperatorId
 * and one totalled column. The query goes through AppUtilsFunction, and the supplied dbHelper is
 * left unused.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
	[Serializable]
	public class InnerArQueryListDataSource : XWDbPagerDataSource
	{
		public InnerArQueryListDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			// This is the caller's parameter object, so OperatorId is written into it.
			queryParams = pageParams;
			queryParams["OperatorId"] = UserInfo.UserID;
			AppUtils.setDefaultValue(queryParams, "stypeid", "00000");
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("Web_QueryInnerArList", queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("total");
		}
	}
}
