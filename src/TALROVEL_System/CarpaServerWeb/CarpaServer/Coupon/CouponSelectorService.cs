/*
 * Supplies paged coupon rows for the coupon selector list by running Web_QueryCouponSelector with
 * the page parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Coupon
{
   

    [Serializable]
    public class CouponSelectorDataSource : XWDbPagerDataSource
    {
        public CouponSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Both keys are set on every query, so any client values under these keys are
            // overwritten. This list query uses type 0, while doFilter in the selector service
            // uses type 1.
            this.queryParams["operatorid"] = UserInfo.UserID;
            this.queryParams["type"] = 0;

            return AppUtilsFunction.ExecuteProcedure("Web_QueryCouponSelector", queryParams);
        }
    }
}
