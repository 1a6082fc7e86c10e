/*
 * Runs the stored procedure QP_Web_BuyPriceAnalysis for a paged grid, binding each procedure
 * parameter one by one from the page parameters rather than passing the whole set, and registers
 * no summary items.
 */
using System;
using System.Data;
using System.Security.Policy;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Vch
{

    [Serializable]
    public class BuyPriceAnalysisDataSourse : XWDbPagerDataSource
    {
        public BuyPriceAnalysisDataSourse(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            // The user ID is bound straight from UserInfo here instead of being written into
            // queryParams, so the stored parameter set is left unchanged.
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
            dbHelper.AddParameter("@ptype", queryParams["ptypeid"]);
            // Constant 1 on every call; no page parameter controls it.
            dbHelper.AddParameter("@flag", 1);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            // Only isap is read as an int; the other values are passed as stored.
            dbHelper.AddParameter("@isap", queryParams.GetValue<int>("isap"));
            return dbHelper.ExecuteProcedure("QP_Web_BuyPriceAnalysis");
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }

    }
}
