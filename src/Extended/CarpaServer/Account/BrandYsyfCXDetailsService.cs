/*
 * Sets up a login-required paged query page that runs Web_QueryBrandYsDetail, totals the
 * totalmoney, NTotalMoney, ystotal and nystotal fields, and passes the current user as OperatorId.
 * It also puts the foreign-currency flag and the bill type list into the page context for the
 * client to bind.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Web;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
	[NeedLogin]
	public class BrandYsyfCXDetailsService : XWDbQueryPageService
	{
		public override void Initialize()
		{
			base.Initialize();

			PagerDataSourceName = "BrandYsyfCXDetailsDataSource";
			ProcedureName = "Web_QueryBrandYsDetail";
			SummaryFields = "totalmoney,NTotalMoney,ystotal, nystotal";

			QueryParams["OperatorId"] = UserInfo.UserID;

			// This processor's DoAfterJoin override has an empty body, so it does nothing with the
			// joined table.
			PagerDataProcessor = new BrandYsyfCXDetailsXWDbPagerDataProcessor();

			//绑定控件
			base.Context["IsForeignCurrency"] = SysData.IsForeignCurrency;

			base.Context["billTypes"] = AppUtils.GetBillTypeList();

		}

	}

	[Serializable]
	public class BrandYsyfCXDetailsXWDbPagerDataProcessor : XWDbPagerDataProcessor
	{
		protected override void DoAfterJoin(DbHelper dbHelper, System.Data.DataTable table)
		{
		}
	}
}
