/*
 * Pager data source for a buy query. The constructor writes fixed query settings and current-user
 * values into the page parameters. DoQuery passes those parameters to a stored procedure, and four
 * columns are registered for the summary row.
 */
using System;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Framework.Ajax;
using System.Data;
namespace CarpaServer.Buy
{
    [Serializable]
    public class BuyQueryLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {

        public BuyQueryLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {

            this.queryParams = pageParams;


            // These keys are set after the caller's parameters are taken, so any value the page
            // sent under them is replaced.
            this.queryParams["usercode"] = "%";
            this.queryParams["fullname"] = "%";
            this.queryParams["QueryType"] = "InGoods";
            // ptypeid and stardate copy parid and BEGINDate as they are at construction, so those
            // keys should already be in pageParams.
            this.queryParams["ptypeid"] = this.queryParams["parid"];
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams["btypeid"] = UserInfo.PublicManBty2;
            this.queryParams["stardate"] = this.queryParams["BEGINDate"];
            // Page size, page number, nozero and unitvalue are fixed here, not read from the page.
            this.queryParams["pagesize"] = 14;
            this.queryParams["pageno"] = 1;
            this.queryParams["nozero"] = 0;
            this.queryParams["unitvalue"] = 3;
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The dbHelper argument is not used. The procedure gets the whole parameter set built
            // in the constructor.
            return AppUtilsFunction.ExecuteProcedure("GP_QueryLineTable23", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("nqty");
        }

    }
}
