/*
 * Builds the parameter set for a paged purchase detail query and passes it to BuyQueryDetailHelper
 * whenever the pager asks for data. The constructor rewrites the caller's page parameters in
 * place, fixing some keys to constants and copying others under the names the helper reads.
 * DoQuery adds the reporting flag just before each query runs, and the listed summary columns are
 * totalled over the result.
 */
namespace CarpaServer.Buy
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using CarpaServer.Common;
    using System;
    using System.Data;

    [Serializable]
    public class BuyQueryDetailDataSource : XWDbPagerDataSource
    {
        public BuyQueryDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["btypeid"] = "0";
            this.queryParams.CheckSetValue("sortfield", "");
            this.queryParams.CheckSetValue("sorttype", "");
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams["atypeid"] = "0000100001";
            // The goods id, start date and end date arrive as parid, startdate and enddate and are
            // copied rather than moved, so both key names stay in the shared hash.
            this.queryParams["ptypeid"] = this.queryParams["parid"];
            this.queryParams["BeginDate"] = this.queryParams["startdate"];
            this.queryParams["EndDate"] = this.queryParams["enddate"];
            this.queryParams["cmode"] = "B";
            this.queryParams["PreQty"] = 0M;
            this.queryParams["PreTotal"] = 0M;
            this.queryParams["inttype"] = 1;
            this.queryParams["orderby"] = this.queryParams["sorttype"];
            // A missing or empty billType becomes "0", and item_id and dtypeid below turn null
            // into "" in the same way.
            this.queryParams["billtype"] = string.IsNullOrEmpty(this.queryParams.GetValue<string>("billType")) ? "0" : this.queryParams["billType"];
            this.queryParams["item_id"] = string.IsNullOrEmpty(this.queryParams.GetValue<string>("item_id")) ? "" : this.queryParams["item_id"];
            this.queryParams["iscombined"] = "";
            this.queryParams["dtypeid"] = string.IsNullOrEmpty(this.queryParams.GetValue<string>("dtypeid")) ? "" : this.queryParams["dtypeid"];
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("inqty");
            items.Add("outqty");
            items.Add("total");
            items.Add("ninqty");
            items.Add("noutqty");
            items.Add("ntotal");
            items.Add("finqty");
            items.Add("foutqty");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The flag is set per query rather than in the constructor, so it carries the pager's
            // reporting state at query time as 0 or 1.
            this.queryParams["IsReporting"] = Convert.ToInt32(base.IsReporting);
            BuyQueryDetailHelper helper = new BuyQueryDetailHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
