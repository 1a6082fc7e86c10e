/*
 * Ajax services for the coupon statistics page and its list. The list service puts a data source
 * and two display values in the page context. The data source sends the operator, coupon, store
 * type and three coupon-kind flags to Gp_QueryCouponStatisticReport, and it totals six count
 * columns.
 */
using System;
using System.Web;
using System.Web.Services;
using Carpa.Web.Ajax;
using Carpa.Web.ComponentData;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Printer;
using Carpa.XiWa.Script;
using LitJson;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券统计查询 Ajax 服务
    /// </summary>
    [NeedLoginAttribute()]
    public class CouponStatisticeReportService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            // Puts 0 into the notre page parameter through CheckSetValue.
            PageParams.CheckSetValue("notre", 0);
        }
    }

    /// <summary>
    /// 优惠券统计查询列表 Ajax 服务
    /// </summary>
    [NeedLoginAttribute()]
    public class CouponStatisticeListService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            // The data source copies what it needs from PageParams when it is built, so later
            // changes to PageParams do not reach it.
            this.Context["CouponStatisticeList"] = new CouponStatisticeListDataSource(this.PageParams);
            // The store type column is visible only for the A8 product; ToUpper makes "a8" match
            // as well.
            this.Context["stypeIsVisible"] = AppUtils.productName.ToUpper() == "A8" ? true : false;
            this.Context["sfullname"] = PageParams.GetValue<string>("sfullname", "");
            
        }

    }

    [Serializable]
    public class CouponStatisticeListDataSource : XWDbPagerDataSource
    {
        public CouponStatisticeListDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The operator always comes from the logged-in user and not from the page parameters.
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["couponid"] = pageParams.GetValue<string>("couponid",string.Empty);
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", string.Empty);
            // Each coupon-kind flag is turned into 1 or 0 for the procedure. For example, "true"
            // gives 1, and a missing value reaches Convert.ToBoolean as null and gives 0.
            queryParams["coupondjq"] = Convert.ToBoolean(pageParams["coupondjq"]) ? 1 : 0;
            queryParams["couponzkq"] = Convert.ToBoolean(pageParams["couponzkq"]) ? 1 : 0;
            queryParams["coupondhq"] = Convert.ToBoolean(pageParams["coupondhq"]) ? 1 : 0;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("Gp_QueryCouponStatisticReport", queryParams);
            return table;
        }
        /// <summary>
        /// Adds summary totals for the six count columns that the procedure returns.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("zkCount");
            items.Add("ckCount");
            items.Add("xfCount");
            items.Add("hcCount");        
            items.Add("thCount");
            items.Add("gqCount");
        }
    }
}
