/*
 * Sets both outparms and inparms in Context to the same durl string, pointing at
 * CouponStypeAllotFhInput.gaml.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web;

namespace CarpaServer.Coupon
{
	/// <summary>
	/// 优惠券缺货明细-审核(过滤已分配数量大于零的记录)
	/// </summary>
    public class CouponStypeAllotShInputService : PageService
    {
		public override void Initialize() {
			base.Initialize();
            Context["outparms"] = "durl=CouponStypeAllotFhInput.gaml";
            Context["inparms"] = "durl=CouponStypeAllotFhInput.gaml";
		}
    }
}
