/*
 * Paged source for POS sale detail. The constructor rewrites the filter keys with empty-string
 * defaults and adds the user ID. The query passes the whole parameter set to
 * Web_QueryPosSaleDetail, and the summary list names the money columns.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.XiWa.Script;
using API.Method;

namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class PosSaleBaseDataSource : XWDbPagerDataSource
    {
        public PosSaleBaseDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = PageParams;
            // Each filter key is rewritten through GetValue<string> with an empty default, so the
            // procedure receives a string for every key.
            queryParams["ktypeid"] = PageParams.GetValue<string>("ktypeid", "");
            queryParams["stypeid"] = PageParams.GetValue<string>("stypeid", "");
            queryParams["startdate"] = PageParams.GetValue<string>("startdate", "");
            queryParams["enddate"] = PageParams.GetValue<string>("enddate", "");
            queryParams["starttime"] = PageParams.GetValue<string>("starttime", "");
            queryParams["endtime"] = PageParams.GetValue<string>("endtime", "");
            queryParams["posid"] = PageParams.GetValue<string>("posid", "");
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure call does not use the dbHelper argument. It runs inside a scope opened
            // by AppUtils.CreateDbHelper, which is disposed when the result is returned.
            using (AppUtils.CreateDbHelper())
            {
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPosSaleDetail", queryParams);
            }
        }

        /// <summary>
        /// These column names are the ones given summary items, and each should match a column of
        /// the procedure's result.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalinmoney");
            items.Add("totalmoney");
            items.Add("preferencemoney");
            items.Add("cashmoney");
            items.Add("bankcardmoney");
            items.Add("vipmoney");
            items.Add("changemoney");
            items.Add("premoney");
            items.Add("alipaymoney");
            items.Add("wxpaymoney");
            items.Add("dealbtypetotal");
            items.Add("saveinczmoney");
            items.Add("cashcouponmoney");
            items.Add("freecouponmoney");
        }
    }
}
