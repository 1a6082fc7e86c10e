/*
 * Feeds a pager with bill search results. The filter values are copied into the query parameters
 * and tagged with the current user's id, then passed to the stored procedure
 * Web_Diy_SerchDiyOrderBill.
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

namespace CarpaServer.Common
{
    [Serializable]
    public class DIYBillInsexDateSource : XWDbPagerDataSource
    {
        public DIYBillInsexDateSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // operatorid always comes from UserInfo, so any operatorid sent by the page is
            // overwritten.
            queryParams["operatorid"] = UserInfo.UserID;
            // Each filter is converted with ToString and stored back as a string, so a null value
            // under any of these five keys makes construction fail.
            queryParams["beginbilldate"] = pageParams["beginbilldate"].ToString();
            queryParams["endbilldate"] = pageParams["endbilldate"].ToString();
            queryParams["etypeid"] = pageParams["etypeid"].ToString();
            queryParams["indexorderid"] = pageParams["indexorderid"].ToString();
            queryParams["comment"] = pageParams["comment"].ToString();
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_Diy_SerchDiyOrderBill", queryParams);
        }
    }
}
