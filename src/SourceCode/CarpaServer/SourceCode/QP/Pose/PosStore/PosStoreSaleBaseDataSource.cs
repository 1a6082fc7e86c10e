/*
 * A paged data source for POS store sale details, built on the user's connection string: the
 * constructor fills queryParams with the filters, DoQuery sends them to the stored procedure
 * Web_QueryPosStoreSaleDetail, and AddSummaryItems names the money columns to total.
 */
namespace CarpaServer.QP.Pose
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    /// <summary>
    /// PosStoreSaleBaseDataSource 的摘要说明
    /// </summary>
    [Serializable]
    public class PosStoreSaleBaseDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// PosStoreSaleBaseDataSource
        /// </summary>
        /// <param name="PageParams"></param>
        public PosStoreSaleBaseDataSource(Carpa.Web.Script.IHashObject PageParams) : base(UserInfo.ConnectionString)
        {
            // queryParams is the caller's hash object itself, so the writes below also change
            // PageParams.
            this.queryParams = PageParams;
            // Each missing filter key is written back as an empty string, so the key is always
            // present when the procedure is called.
            queryParams["ktypeid"] = PageParams.GetValue("ktypeid", "");
            queryParams["stypeid"] = PageParams.GetValue("stypeid", "");

            queryParams["startdate"] = PageParams.GetValue("startdate", "");
            queryParams["enddate"] = PageParams.GetValue("enddate", "");
            queryParams["starttime"] = PageParams.GetValue("starttime", "");
            queryParams["endtime"] = PageParams.GetValue("endtime", "");
            // OperatorID always comes from the current user and overwrites any value the caller
            // passed.
            queryParams["OperatorID"] = UserInfo.UserID;

        }

        /// <summary>
        /// DoQuery
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            using (AppUtils.CreateDbHelper())
            {
                // The result table is returned from inside the using block; the helper is disposed
                // after the procedure has run.
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPosStoreSaleDetail", queryParams);
            }
        }

        /// <summary>
        /// AddSummaryItems
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Each name is added as a summary item.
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
