using Carpa.XiWa;
using Carpa.Web.Script;
using CarpaServer.SqlCode;
using System.Web;
using Carpa.Web.Ajax;

namespace CarpaServer.PriceProtect
{
    /// <summary>
    /// 促销方案状态
    /// </summary>
    public enum PromoRuleState
    {
        /// <summary>
        /// Numbered 0 to 3, the same values as the PriceRuleState members.
        /// </summary>
        Add = 0,//录入状态
        Vailding,//有效中状态
        Exec,//提示执行状态
        Deleted//已结束状态
    }


    /// <summary>
    /// 促销方案的优惠方式(优惠手段)
    /// </summary>
    public enum PromoStyleDiscount
    {
        /// <summary>
        /// Values run from ReduceMoney 0 to BindGoods 5 by position.
        /// </summary>
        ReduceMoney = 0,//满足条件，减金额                   
        PointCoupons,//积分换优惠券                   
        Gift,//送赠品                   
        Discount,//满足条件，打折                   
        BargainPrice,//满足条件，特价                    
        BindGoods//满足条件，绑定商品
    }
}
