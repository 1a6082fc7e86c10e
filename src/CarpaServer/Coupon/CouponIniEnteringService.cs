/*
 * Sets up the coupon opening-entry page; Initialize only runs the base page setup and adds nothing
 * to the page context.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa;
using Encrypt = GraspFx.Common.Encrypt;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券期初录入输入查询页面服务
    /// </summary>
    public class CouponIniEnteringService : PageService
    {
        /// <summary>
        /// 初始化页面
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
