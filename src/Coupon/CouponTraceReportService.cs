/*
 * Page service for the coupon trace report whose initialization only runs the base PageService
 * setup.
 */
namespace CarpaServer.Coupon
{
    using Carpa.Web.Ajax;
    using CarpaServer.Common;
    using LiWoSon.ModuleConstants;
    using System.Web.Services;

    public class CouponTraceReportService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
