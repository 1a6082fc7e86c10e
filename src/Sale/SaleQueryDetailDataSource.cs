/*
 * Prepares a sales detail query. The constructor takes over the page's hash object and fills the
 * fixed and renamed keys. DoQuery adds the reporting flag and hands the hash to
 * SaleQueryDetailHelper over the current DbHelper. AddSummaryItems names the columns to total and
 * skips ntotal in foreign-currency mode.
 */
using System;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleQueryDetailDataSource : XWDbPagerDataSource
    {
        public SaleQueryDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // From here on, writes go into the caller's pageParams object itself.
            this.queryParams = pageParams;
            queryParams["btypeid"] = "0";
            queryParams.CheckSetValue("sortfield", "");
            queryParams.CheckSetValue("sorttype", "");
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["atypeid"] = "0000100001";
            // ptypeid is taken from the page's parid key.
            queryParams["ptypeid"] = queryParams["parid"];
            queryParams["cmode"] = "S";
            queryParams["PreQty"] = 0m;
            queryParams["PreTotal"] = 0m;
            queryParams["inttype"] = 1;
            queryParams["orderby"] = queryParams["sorttype"];
            queryParams["BeginDate"] = queryParams["startdate"];
            queryParams["EndDate"] = queryParams["enddate"];
            // An empty or missing billType becomes "0". Otherwise its value is copied to the
            // lower-case key billtype.
            queryParams["billtype"] = string.IsNullOrEmpty(queryParams.GetValue<string>("billType")) ? "0" : queryParams["billType"];
            // Null and empty values both end up as an empty string, so the helper never gets a
            // missing item_id; dtypeid below follows the same rule.
            queryParams["item_id"] = string.IsNullOrEmpty(queryParams.GetValue<string>("item_id")) ? "" : queryParams["item_id"];
            queryParams["iscombined"] = "";
            queryParams["dtypeid"] = string.IsNullOrEmpty(queryParams.GetValue<string>("dtypeid")) ? "" : queryParams["dtypeid"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set at query time so the flag reflects the data source's IsReporting state when the
            // query runs, stored as 1 or 0.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            SaleQueryDetailHelper dataHelper = new SaleQueryDetailHelper(dbHelper);
            return dataHelper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("inqty");
            items.Add("outqty");
            items.Add("total");
            items.Add("ninqty");
            items.Add("noutqty");
            // ntotal is totalled only when SysData.IsForeignCurrency is false.
            if(!SysData.IsForeignCurrency)
                items.Add("ntotal");
            items.Add("finqty");
            items.Add("foutqty");
            items.Add("nbrcqty");
            
        }
    }
}
