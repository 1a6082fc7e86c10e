/*
 * Serves coupon list pages by passing the pager's DbHelper and the caller's parameters to
 * CouponListHelper, whose DoQuery returns the table.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa;

namespace CarpaServer.Vch
{
    [Serializable]
    public class CouponListDataSource : XWDbPagerDataSource
    {
        public CouponListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            CouponListHelper couponHelper = new CouponListHelper(dbHelper);
            return couponHelper.DoQuery(queryParams);
        }
    }
}
