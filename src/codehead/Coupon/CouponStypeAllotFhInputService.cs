/*
 * Page service that passes the same durl parameter, pointing at CouponStypeAllotFhInput.gaml, to
 * the page as both outparms and inparms.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Coupon
{
	public class CouponStypeAllotFhInputService :PageService
	{
		public override void Initialize()
		{
			base.Initialize();
			base.Context["outparms"] = "";
			base.Context["inparms"] = "";
			base.Context["outparms"] = string.Format("durl={0}", "CouponStypeAllotFhInput.gaml");
			base.Context["inparms"] = string.Format("durl={0}", "CouponStypeAllotFhInput.gaml");
		}
	}
}
