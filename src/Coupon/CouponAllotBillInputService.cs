/*
 * Prepares the coupon allot bill entry page and flags whether the product name is A8, compared
 * after ToUpper so case does not matter.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Utils.Popedom;

namespace CarpaServer.Coupon
{
	/// <summary>
	/// 券调拨单录入服务
	/// </summary>
    public class CouponAllotBillInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["isA8Visible"] = AppUtils.productName.ToUpper() == "A8";
        }
    }
}
