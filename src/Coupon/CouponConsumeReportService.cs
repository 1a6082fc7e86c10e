/*
 * Builds the default filter for the coupon consumption report: the bill types to include, the
 * three coupon kind flags set to "1", and a unit type name chosen by BtypeAll.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

using CarpaServer.Utils;
using CarpaServer.Utils.Popedom;

namespace CarpaServer.Coupon
{
	/// <summary>
	/// 券消费统计列表服务
	/// </summary>
	[NeedLogin]
    public class CouponConsumeReportService : PageService	
    {
        public override void Initialize()
        {
            base.Initialize();
            IHashObject obj = new HashObject();
            obj["billType"] = "305,215,11,45";
            obj["billTypeName"] = "零售单,零售退货单,销售出库单,销售退货单";
            if (SysData.CombinAtionProduct)
            {
                // Codes and names are parallel comma lists, so with combination products both grow
                // to six entries in the same order.
                obj["billType"] += ",12,46";
                obj["billTypeName"] += ",组合品销售出库单,组合品销售退货单";
            }
            obj["coupondjq"] = "1";
            obj["couponzkq"] = "1";
            obj["coupondhq"] = "1";
            Context["obj"] = obj;
            Context["typeNameB"] = UserConfig.BtypeAll ? "rmbtype" : "rmjtype";
        }
    }
}
