/*
 * Produces the paged rows of a financial and business reconciliation report by sending the page's
 * query parameters, plus the current user, a 0/1 display flag and, for V3 products, a fixed
 * stypeid, to a stored procedure. It also names nine columns to be totalled in the summary row.
 */
using System;
using System.Data;

using System.Web;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

using CarpaServer.DataModel;
namespace CarpaServer.AC
{
	/// <summary> A data access component providing collection data service. </summary>
	[Serializable]
	public class FinancialBussinesReconciliationList : XWDbPagerDataSource
	{
		
		public FinancialBussinesReconciliationList(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
		}

		/// <summary> Executes a query to get data from the database. </summary>
		/// <param name="dbHelper">database helper.</param>
		/// <returns>datatable.</returns>
		protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
		{
            // The current user is written into the parameters on every query, so any value sent by
            // the page is replaced.
            queryParams["operatorid"] = UserInfo.UserID;
            // The stored procedure gets 1 or 0 here instead of a boolean.
            queryParams["isshownoaccount"] = queryParams.GetValue<bool>("isshownoaccount") ? 1 : 0;
            // ToUpper makes the product check case-insensitive, so "v3" also matches.
            if (AppUtils.productName.ToUpper() == "V3")
            {
                queryParams["stypeid"] = "00001";
            }
             
            return AppUtilsFunction.ExecuteProcedure("Web_QueryFinancialBussinesReconciliation", queryParams);

		}

        /// <summary>
        /// Three groups of three columns, begin, f and end, are summed.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("begin_b_total");
            items.Add("begin_f_total");
            items.Add("begin_d_total");
            items.Add("f_b_total");
            items.Add("f_f_total");
            items.Add("f_d_total");
            items.Add("end_b_total");
            items.Add("end_f_total");
            items.Add("end_d_total");  
        }
	}
}
