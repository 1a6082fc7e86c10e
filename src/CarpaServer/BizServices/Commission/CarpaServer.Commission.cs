/*
 * Three paged report sources that a pager base class drives by calling DoQuery. Each constructor
 * takes the caller's page parameters, stamps the current user's ID and any fixed values into them,
 * and DoQuery then runs a stored procedure or helper with that same parameter set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CarpaServer;
using CarpaServer.Base;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.XiWa;
using System.Data;
using CarpaServerCommon;
using FXCarpa.Monitor;
using API;

namespace CarpaServer.Commission
{
	/// <summary>
	/// 入库管理=》入库查询
	/// </summary>
	[Serializable]
	public class IniDistStock1PagerSource : XWDbPagerDataSource
	{
		public IniDistStock1PagerSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			// This keeps the caller's hash object itself, so the keys set below also appear in
			// pageParams.
			queryParams = pageParams;
			// The operator always comes from UserInfo and overwrites any OperatorID the caller
			// sent.
			queryParams["OperatorID"] = UserInfo.UserID;
		}

		protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("GP_GetIniDistCommissionStock1", queryParams);
		}

	}

	/// <summary>
	/// 佣金中心>>佣金报表
	/// </summary>
	[Serializable]
	public class CommissionBPLineDataSource : XWDbPagerDataSource
	{
		public CommissionBPLineDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			queryParams["OperatorId"] = UserInfo.UserID;
			// The caller's type value is also placed under nType, and type itself stays in place.
			queryParams["nType"] = queryParams["type"];
		}

		protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("Web_QueryCommissionBpLine", queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			// These six columns are the ones the pager totals.
			items.Add("pqty");
			items.Add("ptotal");
			items.Add("cqty");
			items.Add("ctotal");
			items.Add("mqty");
			items.Add("mtotal");
		}
	}
}

namespace CarpaServer.Base
{
	/// <summary>
	/// 库存管理>>库存报表
	/// </summary>
	[Serializable]
	public class StockListPagerSource : XWDbPagerDataSource
	{
		public StockListPagerSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			// These fixed values overwrite any caller-supplied keys of the same names.
			queryParams["ifDeleted"] = 0;
			queryParams["chvOperatorID"] = UserInfo.UserID;
			queryParams["DbName"] = "Stock";
		}

		protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
		{
			return StockPageHelper.List(queryParams);
		}
	}
}
