/*
 * Pages rows from the Web_QueryWxDzData stored procedure. The constructor stamps the current user
 * on the page parameters and fills three filter keys before DoQuery passes them on. Seven result
 * columns are registered as summary items.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Repair
{
    [Serializable]
    public class WxDzCxDataSource : XWDbPagerDataSource
    {
        public WxDzCxDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // btypeid and dtypeid are given "00000" through AppUtils.setDefaultValue, while
            // etypeid is given the user's PublicManEty instead of a fixed code.
            AppUtils.setDefaultValue(queryParams, "btypeid", "00000");
            AppUtils.setDefaultValue(queryParams, "etypeid", UserInfo.PublicManEty);
            AppUtils.setDefaultValue(queryParams, "dtypeid", "00000");

        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWxDzData", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalqty");
            items.Add("totalmoney");
            items.Add("preferencemoney");
            items.Add("completegoodqty");
            items.Add("completetotal");
            items.Add("nocompletegoodqty");
            items.Add("nocompleteTotal");
        }
    }
}
