/*
 * Serves a coupon detail statistics page. Initialize builds a paged data source from the page
 * parameters and stores it with a store-column flag and the selected store name. The data source
 * saves the current user as operator plus seven filters read from the page parameters. DoQuery
 * hands those saved values to Web_CouponStatisticDetail.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Coupon
{
    public class CouponStatisticeDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CouponStatisticeDetail"] = new CouponStatisticeDetailDataSource(PageParams);
            // Compared after ToUpper, so "a8" and "A8" both turn the flag on.
            Context["stypeIsVisible"] = AppUtils.productName.ToUpper() == "A8";
            Context["sfullname"] = PageParams.GetValue<string>("sfullname", "");
        }
    }
    [Serializable]
    public class CouponStatisticeDetailDataSource : XWDbPagerDataSource
    {
        public CouponStatisticeDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams["operatorid"] = UserInfo.UserID;
            // String filters that are missing default to an empty string, not null.
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", string.Empty);
            queryParams["ktypeid"] = pageParams.GetValue<string>("ktypeid", string.Empty);
            queryParams["coupontype"] = pageParams.GetValue<string>("coupontype", string.Empty);
            queryParams["couponname"] = pageParams.GetValue<string>("couponname", string.Empty);
            queryParams["couponcode"] = pageParams.GetValue<string>("couponcode", string.Empty);
            queryParams["couponstate"] = pageParams.GetValue<string>("couponstate", string.Empty);
            // The integer filters isinvalid and inicoupon default to 0 when absent.
            queryParams["isinvalid"] = pageParams.GetValue<int>("isinvalid", 0);
            queryParams["inicoupon"] = pageParams.GetValue<int>("inicoupon", 0);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_CouponStatisticDetail", queryParams);
            return dt;
        }
    }
}
