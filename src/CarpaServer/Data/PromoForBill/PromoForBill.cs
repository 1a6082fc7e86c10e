using System;
using Carpa.Web.Ajax;

namespace CarpaServer.PromoForBill
{
    /// <summary>
    /// Values run 0 to 9 in declaration order, so inserting or reordering a member shifts every
    /// later value. Append new types after GoodsNearOutDateSpecialPrice.
    /// </summary>
    [Serializable]
    [WebType]
    /// <summary>
    /// 促销方案类型
    /// </summary>
    public enum PromoType
    {
        /// <summary> 购物满额减钱方案 </summary>
        BuyOverMinusTotal = 0,

        /// <summary>  购物满额赠品方案 </summary>
        BuyOverHandselGif,

        /// <summary>  购物满额折扣方案 </summary>
        BuyOverDiscount,

        /// <summary>  活动时限满额减钱方案 </summary>
        EnoughMinusTotal,

        /// <summary>  活动时限满额折扣方案 </summary>
        EnoughDiscount,

        /// <summary>  活动时限满额赠品方案 </summary>
        EnoughGift,

        /// <summary>  活动时限特价方案 </summary>
        EnoughSpecialPrice,

        /// <summary>  活动时限绑定方案 </summary>
        EnoughBindGoods,

        /// <summary>   商品临期折扣 </summary>
        GoodsNearOutDateDiscount,

        /// <summary>   商品临期特价 </summary>
        GoodsNearOutDateSpecialPrice
    }
}
