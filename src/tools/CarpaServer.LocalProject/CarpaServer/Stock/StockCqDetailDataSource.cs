/*
 * Feeds a paged grid of stock totals. The constructor reshapes the page parameters into the names
 * that Web_OutDateStock_Gathering reads, DoQuery passes that whole set to the procedure, and two
 * quantity columns get summary rows.
 */
namespace CarpaServer.Stock
{
    using System;
    using Carpa.Web;
    using Carpa.XWProject;
    using Carpa.XiWa;
    using Carpa.XiWa.Script;
    using Carpa.Web.Script;
    using System.Data;

    [Serializable]
    public class StockCqDetailDataSource : XWDbPagerDataSource
    {
        public StockCqDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            // The operator is always the current user, overwriting any OperatorId sent by the
            // page.
            queryParams["OperatorId"] = UserInfo.UserID;
            AppUtils.setDefaultValue(queryParams, "stypeid", "");
            AppUtils.setDefaultValue(queryParams, "etypeid", "");
            AppUtils.setDefaultValue(queryParams, "ktypeid", "");
            AppUtils.setDefaultValue(queryParams, "btypeid", "");

            // Copies the date-range and ntype values under the keys the procedure reads; the
            // original keys are kept as well.
            queryParams["lddate1"] = queryParams["startdate"];
            queryParams["lddate2"] = queryParams["enddate"];
            queryParams["xqdate1"] = queryParams["qx1"];
            queryParams["xqdate2"] = queryParams["qx2"];
            queryParams["querytype"] = queryParams.GetValue<int>("ntype");
            queryParams.CheckSetValue("billtype", "");

        }
                
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_OutDateStock_Gathering", queryParams);
        }


        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("inOutallQty");
            items.Add("inOutQty");
        }
    }
}
