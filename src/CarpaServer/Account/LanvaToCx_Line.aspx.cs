/*
 * Paged data source whose rows come from the Web_QueryLanvaToCx_Line procedure, called with the
 * page parameters plus the current operator; it also picks which columns get summary totals.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Framework;
using Carpa.Web.Script.Serialization;
using Carpa.XiWa.Script;
using LitJson;
using NPOI.Util;
using PowerManager;
using Carpa.Web.Util;
using Carpa.Web.Script.Resources;

namespace CarpaServer.Account
{
	[Serializable]
	public class LanvaToCx_LineDataSource : XWDbPagerDataSource
	{
		public LanvaToCx_LineDataSource(IHashObject pageParams):base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			queryParams["OperatorId"] = UserInfo.UserID;
			// The user code and full name filters are always overwritten with empty strings,
			// whatever pageParams held.
			queryParams["chvusercode"] = "";
			queryParams["chvfullname"] = "";
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("Web_QueryLanvaToCx_Line", queryParams);
		}
		
		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("artotal00");
			items.Add("araddtotal");
			items.Add("ardectotal");
			items.Add("arremaintotal");
			// The n-prefixed totals are summed only when one currency is chosen or foreign
			// currency is off; with cid 0 and foreign currency on, they are skipped.
			if (queryParams.GetValue<int>("cid", 0) != 0
				|| !SysData.IsForeignCurrency)
			{
				items.Add("nartotal00");
				items.Add("naraddtotal");
				items.Add("nardectotal");
				items.Add("narremaintotal");
			}
		}
	}
}
