/*
 * Two page services each put a data source, built from the page parameters, into the page context.
 * The Sh detail page reuses CouponStypeAllotShDetailBillDataSource, and the Fh detail bill page
 * uses CouponStypeAllotFhDetailDataSource.
 */
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Coupon
{
    [NeedLogin]
    public class CouponStypeAllotShDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CouponStypeAllotShDetailDataSource"] = new CouponStypeAllotShDetailBillDataSource(this.PageParams);
        }
    }

    [NeedLogin]
	public class CouponStypeAllotFhDetailBillService : PageService
	{
		public override void Initialize()
		{
			base.Initialize();
			Context["CouponStypeAllotFhDetailBillDataSource"] = new CouponStypeAllotFhDetailDataSource(this.PageParams);
		}
	}
}
