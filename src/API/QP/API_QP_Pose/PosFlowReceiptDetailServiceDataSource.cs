/*
 * Fetches POS flow receipt detail rows for a data source derived from XWDbPagerDataSource. The
 * constructor turns the page parameters into queryParams, and DoQuery passes that collection to
 * the stored procedure Web_QueryPosFlowReceiptDetail.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;
using LitJson;
using CarpaServer.Base;

namespace CarpaServer.QP.Pose
{
    [System.Serializable]
    public class PosFlowReceiptDetailServiceDataSource : XWDbPagerDataSource
    {
        public PosFlowReceiptDetailServiceDataSource(IHashObject PageParams) : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the same object as PageParams, so the assignments below also
            // change the caller's collection.
            this.queryParams = PageParams;
            queryParams["billnumberid"] = string.IsNullOrEmpty(PageParams["billnumberid"].ToString()) ? "" : PageParams["billnumberid"].ToString();
            queryParams["billcode"] = string.IsNullOrEmpty(PageParams["billcode"].ToString()) ? "" : PageParams["billcode"].ToString();
            // The operator comes from the current user, not from the page parameters.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["ptypeid"] = string.IsNullOrEmpty(PageParams.GetValue<string>("ptypeid")) ? "" : PageParams.GetValue<string>("ptypeid");
            queryParams["ptypecategoryid"] = string.IsNullOrEmpty(PageParams.GetValue<string>("ptypecategoryid")) ? "" : PageParams.GetValue<string>("ptypecategoryid");
            queryParams["vipcardid"] = string.IsNullOrEmpty(PageParams.GetValue<string>("vipcardid")) ? "" : PageParams.GetValue<string>("vipcardid");
            // An empty or absent type becomes "1"; the other optional filters become empty
            // strings.
            queryParams["type"] = string.IsNullOrEmpty(PageParams.GetValue<string>("type")) ? "1" : PageParams.GetValue<string>("type");
            // Key presence alone decides this, so an empty posid_fullname still wins over
            // fullname.
            if (PageParams.ContainsKey("posid_fullname"))
            {
                queryParams["posname"] = PageParams["posid_fullname"].ToString();
            }
            else
            {
                queryParams["posname"] = PageParams.GetValue<string >("fullname");
            }
            queryParams["bybilltime"] = PageParams.GetValue<int>("bybilltime");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (AppUtils.CreateDbHelper())
            {
                // Every normalized key is handed to the procedure in one collection.
                DataTable psdt =AppUtilsFunction.ExecuteProcedure("Web_QueryPosFlowReceiptDetail", queryParams);
                return psdt;
            }
        }


        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Requests totals for the qty and Total columns.
            items.Add("qty");
            items.Add("Total");
        }
    }

}
