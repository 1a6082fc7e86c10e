/*
 * Supplies the pick-up detail report. The constructor rewrites the filter parameters into
 * queryParams. DoQuery passes them to the Web_QueryPosPickUpDetail stored procedure. The
 * depositqty and pickupqty columns are registered as summary items.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using CarpaServer.Controls;
using LiWoSon;

namespace CarpaServer.QP.Pose
{
    /// <summary>
    /// 《提货明细》(PosPickUpDetail.xml)的数据来源
    /// </summary>
    [Serializable]
    public class PosPickUpDetailDataSource : XWDbPagerDataSource
    {
        public PosPickUpDetailDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = PageParams;
            // Each filter is read back with an empty-string second argument, so an absent filter
            // becomes "" rather than being left out.
            queryParams["ktypeid"] = PageParams.GetValue<string>("ktypeid", "");
            queryParams["stypeid"] = PageParams.GetValue<string>("stypeid", "");
            queryParams["startdate"] = PageParams.GetValue<string>("startdate", "");
            queryParams["enddate"] = PageParams.GetValue<string>("enddate", "");


            queryParams["starttime"] = PageParams.GetValue<string>("starttime", "");
            queryParams["endtime"] = PageParams.GetValue<string>("endtime", "");
            queryParams["posid"] = PageParams.GetValue<string>("posid", "");

            queryParams["etypeid"] = PageParams.GetValue<string>("etypeid", "");
            queryParams["ptypeid"] = PageParams.GetValue<string>("ptypeid", "");
            queryParams["btypeid"] = PageParams.GetValue<string>("btypeid", "");
            // billcode is read through the indexer and ToString, so the key has to be present. An
            // empty value stays "", and any other text passes through unchanged.
            queryParams["billcode"] = string.IsNullOrEmpty(PageParams["billcode"].ToString()) ? "" : PageParams["billcode"].ToString();


            // Set last, so it takes precedence over any OperatorID that came in with the page
            // parameters.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The dbHelper argument is not used here. A helper is created with
            // AppUtils.CreateDbHelper and disposed once the procedure call returns, and the query
            // itself runs through AppUtilsFunction.
            using (AppUtils.CreateDbHelper())
            {
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPosPickUpDetail", queryParams);
            }
        }

        /// <summary>
        /// These names are expected to match columns returned by the procedure.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("depositqty");
            items.Add("pickupqty");
        }
    }
}
