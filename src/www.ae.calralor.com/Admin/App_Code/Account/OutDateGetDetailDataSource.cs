/*
 * Gives a pageable list of overdue collection details from the Web_OutDate_Gathering stored
 * procedure. The constructor copies page values into the keys the procedure reads, fills in
 * defaults and fixed values, and DoQuery passes the result on unchanged. Two money columns are
 * totalled.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Script.Functions;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class OutDateGetDetailDataSource : XWDbPagerDataSource
    {
        public OutDateGetDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            AppUtils.setDefaultValue(queryParams, "etypeid", "");
            AppUtils.setDefaultValue(queryParams, "ktypeid", "");
            // Values are copied, not moved, so both the page's key and the procedure's key stay in
            // the map.
            queryParams["lddate1"] = queryParams["startdate"];
            queryParams["lddate2"] = queryParams["enddate"];
            // A missing qx1, qx2 or tqyj becomes an empty string instead of staying absent.
            queryParams["xqdate1"] = queryParams.GetValue<string>("qx1", "");
            queryParams["xqdate2"] = queryParams.GetValue<string>("qx2", "");
            queryParams["tqyj"] = queryParams.GetValue<string>("tqyj", "");
            queryParams["explain"] = queryParams["comment"];
            // This order matters: explain is set from comment first, so note also gets the comment
            // value.
            queryParams["note"] = queryParams["explain"];
            queryParams["querytype"] = queryParams["ntype"];
            queryParams.CheckSetValue("billtype", "");
            // These two fixed values go with every query, whatever the page sent.
            queryParams["pageno"] = -1;
            queryParams["isLoginHit"] = 0;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_OutDate_Gathering", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
            items.Add("lefttotalmoney");
        }
    }
}
