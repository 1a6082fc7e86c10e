/*
 * Pages commission schemes by binding seven filter values from the page parameters as named
 * procedure parameters. It also binds the user ID and a view-others permission flag, then runs
 * Web_QueryCommissionScheme. The constructor writes the user ID into the parameters, and DoQuery
 * reads it back as @OperatorID.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.AdvancedCommission
{
	/// <summary>
	/// 提成方案服务端数据源
	/// </summary>
	[Serializable]
	public class CommissionSchemeDataSource : XWDbPagerDataSource
	{
		public CommissionSchemeDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			queryParams["OperatorID"] = UserInfo.UserID;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			// The filter keys are read in lower case, while OperatorID matches the casing used in
			// the constructor.
			dbHelper.AddParameter("@SchemeName", queryParams["schemename"]);
			dbHelper.AddParameter("@StypeID", queryParams["stypeid"]);
			dbHelper.AddParameter("@CommissionRuleID", queryParams["commissionruleid"]);
			dbHelper.AddParameter("@ReferencePlanID", queryParams["referenceplanid"]);
			dbHelper.AddParameter("@Comment", queryParams["comment"]);
			dbHelper.AddParameter("@BillState", queryParams["billstate"]);
			dbHelper.AddParameter("@UseState", queryParams["usestate"]);
			dbHelper.AddParameter("@OperatorID", queryParams["OperatorID"]);
			// The permission value from Limit is converted to an integer before it is bound.
			dbHelper.AddParameter("@IsAllowViweOther", Convert.ToInt32(Limit.LIMIT_INCENTIVE_VIEWOTHER_COMMISSIONSCHEME));

			// No parameter object is passed here, so the call uses the parameters added to
			// dbHelper above. They must therefore be added first.
			return dbHelper.ExecuteProcedure("Web_QueryCommissionScheme");
		}
	}
}
