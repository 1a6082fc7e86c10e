/*
 * Declares a page service whose startup only runs the base PageService initialization.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Coupon
{
    public class CouponStatisticeDetailInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
