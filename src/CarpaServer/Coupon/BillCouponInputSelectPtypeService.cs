/*
 * Page service that puts the incoming page parameters into the page context under the key obj.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Enyim.Caching;

namespace CarpaServer.Coupon
{
    public class BillCouponInputSelectPtypeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["obj"] = PageParams;
        }
    }
}
