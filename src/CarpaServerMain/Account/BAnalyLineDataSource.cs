/*
 * Fills a paged grid with rows from the Web_QueryBTypeAnalyseListLine stored procedure, using the
 * page parameters plus the current operator id and a flag of 1, and declares eight result columns
 * to total.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Help;

namespace CarpaServer.Account
{
	[Serializable]
	public class BAnalyLineDataSource : XWDbPagerDataSource
	{
		public BAnalyLineDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			// OperatorId is always overwritten with UserInfo.UserID, so any value the page passed
			// under that key is ignored.
			queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["flag"] = 1;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeAnalyseListLine", queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("saleincome");
			items.Add("salecost");
			items.Add("maoli");
			items.Add("otherincome");
			items.Add("expense");
			items.Add("backmoney");
            items.Add("rebackincome");
            items.Add("bqmaoli");
		}
	}

}
