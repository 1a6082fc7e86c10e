/*
 * Two paged data sources, one for the list and one for its detail. Each stamps the current user as
 * OperatorID, runs its own stored procedure with the page parameters, and declares the columns to
 * total.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
namespace CarpaServer.Belvovel
{
    [Serializable]
    public class BuyDs : XWDbPagerDataSource
    {
        public BuyDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {

            items.Add("total");

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing ybtypeid is written back as "0" before the procedure runs, so the
            // procedure always receives a value.
            this.queryParams["ybtypeid"] = queryParams.GetValue<string>("ybtypeid", "0");
            return dbHelper.ExecuteProcedure("Web_BelvovelSaleBackApply", this.queryParams);
        }
    }

    [Serializable]
    public class BuyDsDetail : XWDbPagerDataSource
    {

        public BuyDsDetail(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {

            // Detail rows total both quantity and amount, while the list totals only the total
            // column.
            items.Add("qty");
            items.Add("total");

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            return dbHelper.ExecuteProcedure("Web_BelvovelSaleBackApplyDetail", queryParams);

        }
    }




}
