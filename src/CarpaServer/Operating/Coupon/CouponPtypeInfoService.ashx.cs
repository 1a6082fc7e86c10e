/*
 * Initializes the coupon product info page by putting the page parameters into the context as
 * "obj".
 */
using System.Web;
using System.Web.Services;
using Carpa.Web;
using System.Web.Script.Serialization;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Service;

namespace CarpaServer.Coupon
{
    public class CouponPtypeInfoService : PageService
    {


        public override void Initialize()
        {
            base.Initialize();
            this.Context["obj"] = this.PageParams;
        }
    }
}
