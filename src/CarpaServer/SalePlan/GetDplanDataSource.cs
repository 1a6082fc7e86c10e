/*
 * Pages department sales-plan totals from WEB_QueryDtypeSalePlanTotal and totals AllRatingValue
 * and AllPlanValue in the summary row.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.SalePlan
{
	[Serializable]
	public class GetDplanDataSource : XWDbPagerDataSource
	{
		public GetDplanDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			// The current user ID, not a name, is stored under the fullname key.
			queryParams["fullname"]=UserInfo.UserID;
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("AllRatingValue");
			items.Add("AllPlanValue");
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("WEB_QueryDtypeSalePlanTotal", queryParams);
		}
	}
}
