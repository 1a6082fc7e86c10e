/*
 * Produces paged report rows through SetCommissionRuleHelper, with ifhidebill fixed to "0", a
 * longer command timeout and no summary totals.
 */
using System;

using System.Web;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.DataModel; 
namespace CarpaServer.AdvancedCommission
{
	/// <summary>
	/// 生成报表数据
	/// </summary>
	[Serializable]
	public class SetCommissionRuleDataSource : XWDbPagerDataSource
	{
		public SetCommissionRuleDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			queryParams      = pageParams;
			// The caller's pageParams object itself gets this entry, because queryParams refers to
			// it.
			queryParams["ifhidebill"] = "0"; 	 
		}

		protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
		{
			// The timeout is raised before the helper runs its query.
			dbHelper.CommandTimeout = 2000;
			SetCommissionRuleHelper h = new SetCommissionRuleHelper(dbHelper);
			return h.DoQuery(queryParams); 
		}
		
		public override void AddSummaryItems(SummaryItemCollection items)
		{ 
		}
	}
}
