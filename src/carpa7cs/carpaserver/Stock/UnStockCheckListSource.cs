/*
 * Builds a paged list from the WEB_Stock_UnCheckBill_List stored procedure. The constructor keeps
 * the caller's page parameters and adds the current user's ID. DoQuery then copies the filter
 * values to the names the procedure takes. AddSummaryItems adds a totals row.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
	[Serializable]
	public class UnStockCheckListSource : XWDbPagerDataSource
	{
		public UnStockCheckListSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString) 
		{
			queryParams = pageParams;
            // Setting this here replaces any operator ID the caller passed, so every query runs as
            // the logged-in user.
            queryParams["chvOperatorID"] = UserInfo.UserID;
		}

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The values are copied rather than renamed, so the original keys also stay in
            // queryParams when the procedure runs.
            queryParams["chvPTypeID"] = queryParams["ptypeid"];
            queryParams["chvKTypeID"] = queryParams["ktypeid"];
            queryParams["chvStartDate"] = queryParams["startDate"];
            queryParams["chvENDDate"] = queryParams["endDate"];
            queryParams["intRange"] = queryParams["Range"];
            return AppUtilsFunction.ExecuteProcedure("WEB_Stock_UnCheckBill_List", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            // Shows the label 合计 ("total") in the usercode column of the summary row.
            items.Add("usercode", "合计");
        }

	}
}
