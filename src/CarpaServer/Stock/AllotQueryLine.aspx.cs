/*
 * Fills a data source for the stock allot line query, stamping the current user into the page's
 * parameters and running one stored procedure per query, with totals for five columns.
 */
#pragma warning disable 1591

namespace CarpaServer.Stock
{
	using System;
	using System.Web;
	using System.Web.Services;
	using System.Web.UI;
	using System.Web.SessionState;
	using System.Xml.Xsl;
	using System.Xml.XPath;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data;
	using Carpa;
	using Carpa.Web;
	using Carpa.Web.Script;
	using Carpa.XiWa;
	using Carpa.XiWa.Script;
	
	
	[Serializable]
	public class AllotQueryLineDataSource : XWDbPagerDataSource
	{
		
		public AllotQueryLineDataSource(IHashObject pageParams) : 
				base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			// OperatorID is always overwritten with the logged-in user, so any value the page sent
			// is replaced.
			queryParams["OperatorID"]  = UserInfo.UserID;
			queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
		}
		
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			// The procedure's keys are filled from the page's typeid and gl. Sort, query type and
			// bill type are reset on every query.
			queryParams["ptypeid"] = queryParams["typeid"];
			queryParams["SortFild"] = "";
			queryParams["SortKind"] = 0;
			queryParams["QueryType"] = 0;
			queryParams["BillType"] = 0;
			queryParams["KtypeIDAll"] = queryParams["gl"];
			// When unitconvert is absent, "3" is used.
			queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert","3") : "3";
			
			return AppUtilsFunction.ExecuteProcedure("Web_QueryPtypeAllotLine", queryParams);
		}
		
		public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
		{
			// Each named column gets a summary total.
			items.Add("inqty");
			items.Add("outqty");
			items.Add("inmoney");
			items.Add("outmoney");
			items.Add("cjmoney");
		}
	}
}
