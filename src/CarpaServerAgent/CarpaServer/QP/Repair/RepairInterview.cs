/*
 * Supplies paged data sources for the repair interview screens. Each source extends
 * XWDbPagerDataSource, binds to the current user's connection string and keeps the page parameters
 * as its query parameters. Each also overrides DoQuery to return a DataTable. Two of them call
 * stored procedures after stamping the current user ID into the parameters, and the third hands
 * the query to RAlertDataSourceHelper. A processor subclass adds no work after the join.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Carpa;
using Carpa.Drawing;
using Carpa.Configuration;
using Carpa.Security.Principal;
using Carpa.Security.Principal.Adapter;
using Carpa.Security.Members.Adapter;
using Carpa.Security.Cryptography;
using Carpa.Serialization;
using Carpa.Threading;
using System.Transactions;
using Carpa.ExpandTypes;
using Carpa.ExpandTypes.System;
using Carpa.Data;
using Carpa.Web;
using Carpa.Web.UI;
using Carpa.Web.Script;
using Carpa.Web.Component;
using Carpa.Web.Office.Excel;
using Carpa.Web.Design;
using Carpa.Web.UI.WebControls;
using Carpa.Web.UI.WebControls.Actions;
using Carpa.Web.UI.WebControls.Mobile;
using Carpa.Web.Command;
using Carpa.Web.Charts;
using Carpa.Net;
using Carpa.Tasks;
using Carpa.Net.WSCaller;
using Carpa.Web.Setting;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
	[System.Serializable]
	public class RepairInterviewDataSource : XWDbPagerDataSource
	{
		public RepairInterviewDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			// The caller's parameter object is stored itself, not a copy, so the OperatorId key
			// added next is also visible to the caller.
			this.queryParams = pageParams;
			((IDictionary<string,object>)this.queryParams)["OperatorId"] = UserInfo.UserID;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("Web_RepairInterviewQuery", this.queryParams);
		}

	}

	[System.Serializable]
	public class FrtypeListDataSource : XWDbPagerDataSource
	{
		public FrtypeListDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
			// Gives the procedure a parid entry before the operator key is added.
			this.queryParams.CheckSetValue("parid", "00000");
			((IDictionary<string, object>)queryParams)["chvoperatorid"] = UserInfo.UserID;
		}
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return dbHelper.ExecuteProcedure("QP_SelFr", queryParams);
		}
	}

	[System.Serializable]
	public class RAlertBaseSource : XWDbPagerDataSource
	{
		public RAlertBaseSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			// Builds the helper around the pager's dbHelper.
			RAlertDataSourceHelper helper = new RAlertDataSourceHelper(dbHelper);
			return helper.DoQuery(queryParams);
		}
	}

	[System.Serializable]
	public class BusinessComSynthesisXWDbPagerDataProcessor : XWDbPagerDataProcessor
	{
		/// <summary>
		/// The override body is empty, so the joined table gets no extra processing at this step.
		/// </summary>
		protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
		{

		}

	}
}
