/*
 * Supplies the paged rows of a buy detail report through PtypeItemBuyDetailHelper. The constructor
 * turns the page's parameters into the key names the helper expects, filling defaults and fixed
 * values. DoQuery adds the reporting flag at query time and hands everything to the helper. Eight
 * result columns are registered as summary items.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Carpa;
using Carpa.Web.Script;

namespace CarpaServer.Buy
{
    [Serializable]
    public class PtypeItemBuyDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public PtypeItemBuyDetailDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // From here on the page's own parameter object is rewritten in place, not a copy of
            // it.
            this.queryParams = pageParams;

            //  查询参数
            queryParams["btypeid"] = string.IsNullOrEmpty(queryParams["btypeid"].ToString()) ? "0" : queryParams["btypeid"];
            queryParams["dealbtypeid"] = string.IsNullOrEmpty(queryParams["dealbtypeid"].ToString()) ? "0" : queryParams["dealbtypeid"];

            queryParams.CheckSetValue("sortfield", "");
            queryParams.CheckSetValue("sorttype", "");
            queryParams["OperatorID"] = UserInfo.UserID;
            // These assignments rename page keys to the helper's names, such as parid to ptypeid
            // and startdate to BeginDate. The rest are fixed values.
            queryParams["atypeid"] = "0000100001";
            queryParams["ptypeid"] = queryParams["parid"];
            queryParams["BeginDate"] = queryParams["startdate"];
            queryParams["EndDate"] = queryParams["enddate"];
            queryParams["cmode"] = "B";
            queryParams["PreQty"] = Convert.ToDecimal(0);
            queryParams["PreTotal"] = Convert.ToDecimal(0);
            queryParams["inttype"] = 1;
            // This copy comes after the sorttype check above, so orderby takes whatever value that
            // step leaves.
            queryParams["orderby"] = queryParams["sorttype"];
            queryParams["billtype"] = string.IsNullOrEmpty(queryParams.GetValue<string>("billType")) ? "0" : queryParams["billType"];
            queryParams["item_id"] = string.IsNullOrEmpty(queryParams.GetValue<string>("item_id")) ? "" : queryParams["item_id"];
            queryParams["iscombined"] = "";
            queryParams["dtypeid"] = string.IsNullOrEmpty(queryParams.GetValue<string>("dtypeid")) ? "" : queryParams["dtypeid"];
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The flag is set here rather than in the constructor so each query sees the current
            // IsReporting value, stored as 1 or 0.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            PtypeItemBuyDetailHelper helper = new PtypeItemBuyDetailHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        /// <summary>
        /// These names must match columns in the helper's result for the summary to find them.
        /// </summary>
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

    }
}
