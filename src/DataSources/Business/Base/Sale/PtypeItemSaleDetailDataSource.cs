/*
 * A paged data source for sale detail rows that turns the caller's page parameters into the
 * argument set a sale detail query reads, runs that query through PtypeItemSaleDetailHelper and
 * names the columns to total. The constructor fills the shared queryParams once, and DoQuery adds
 * the reporting flag just before each query.
 */
namespace CarpaServer.Sale
{
    using Carpa.Web.Script;
    using System;
    using Carpa.XiWa.Script;
    using System.Data;

    [Serializable]
    public class PtypeItemSaleDetailDataSource : XWDbPagerDataSource
    {
        public PtypeItemSaleDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Empty business-unit ids become "0".
            queryParams["btypeid"] = (string.IsNullOrEmpty(queryParams["btypeid"].ToString())) ? "0" : queryParams["btypeid"];
            queryParams["dealbtypeid"] = (string.IsNullOrEmpty(queryParams["dealbtypeid"].ToString())) ? "0" : queryParams["dealbtypeid"];
            queryParams.CheckSetValue("sortfield", "");
            queryParams.CheckSetValue("sorttype", "");
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["atypeid"] = "0000100001";
            // Copies parid, startdate and enddate under the names the query reads; the original
            // keys stay in the table.
            queryParams["ptypeid"] = queryParams["parid"];
            queryParams["BeginDate"] = queryParams["startdate"];
            queryParams["EndDate"] = queryParams["enddate"];
            queryParams["cmode"] = "B";

            // Opening quantity and total start at decimal zero.
            queryParams["PreQty"] = 0m;
            queryParams["PreTotal"] = 0m;
            queryParams["inttype"] = 1;
            // orderby takes sorttype; sortfield is not copied here.
            queryParams["orderby"] = queryParams["sorttype"];
            // Reads "billType" with a capital T and writes "billtype", using "0" when empty.
            queryParams["billtype"] = string.IsNullOrEmpty(queryParams.GetValue<string>("billType")) ? "0" : queryParams["billType"];
            queryParams["item_id"] = (string.IsNullOrEmpty(queryParams.GetValue<string>("item_id"))) ? "" : queryParams["item_id"];
            queryParams["iscombined"] = "";
            queryParams["dtypeid"] = (string.IsNullOrEmpty(queryParams.GetValue<string>("dtypeid"))) ? "" : queryParams["dtypeid"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on each query from the base's current IsReporting, as 1 for true and 0 for
            // false.
            queryParams["IsReporting"] =Convert.ToInt32(base.IsReporting);
            PtypeItemSaleDetailHelper obj = new PtypeItemSaleDetailHelper(dbHelper);
            return obj.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These names must match columns in the helper's result table.
            items.Add("inqty");
            items.Add("outqty");
            items.Add("total");
            items.Add("ninqty");
            items.Add("noutqty");
            items.Add("ntotal");
            items.Add("finqty");
            items.Add("foutqty");
            items.Add("nbrcqty");
        }
    }
}
