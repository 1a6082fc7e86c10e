/*
 * Runs a paged query of the current user's historical order quote prices through the
 * QP_Web_HistoryOrderQuotePrice procedure, with filters taken from the page parameters. The
 * constructor stores those parameters, and DoQuery later reads them as procedure arguments.
 * Summary rows total qty, discounttotal and taxtotal.
 */
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.QP.Vch
{
	[Serializable]
    public class SelectHistoryOrderBillDatasourse : XWDbPagerDataSource
    {

		public SelectHistoryOrderBillDatasourse(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
			queryParams = pageParams;
			// CheckSetValue is given stypeid with an empty string before DoQuery reads that key
			// for @stypeid.
			queryParams.CheckSetValue("stypeid", "");
        }
		
        protected override DataTable DoQuery(DbHelper dbHelper)
        {			
			dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
			dbHelper.AddParameter("@ptype", queryParams["ptypeid"]);
			dbHelper.AddParameter("@btypeid",queryParams["btypeid"]);
            dbHelper.AddParameter("@orderstate", queryParams["orderstate"]);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            // @BillType is sent only when billtype is present, with 313 passed as GetValue's
            // default.
            if (queryParams.ContainsKey("billtype"))
            {
				dbHelper.AddParameter("@BillType", queryParams.GetValue<int>("billtype", 313));
            }
			return dbHelper.ExecuteProcedure("QP_Web_HistoryOrderQuotePrice");
        }
		
		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("qty");
			items.Add("discounttotal");
			items.Add("taxtotal");
		}
    }
}
