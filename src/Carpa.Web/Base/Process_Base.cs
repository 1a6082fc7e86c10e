using Carpa.Web.Ajax;
using CarpaServer.Common;

namespace CarpaServer
{
    /// <summary>
    /// 价格枚举
    /// </summary>
    [WebType]
    public enum PriceEnum : int
    {
        /// <summary>
        /// The values run 1 to 19 with no gaps: five buy prices, the top buy price, ten sale
        /// prices, then retail, top and low sale prices. Renumbering changes the meaning of any
        /// value already held as an int.
        /// </summary>
        PreBuyPrice1=1,
        PreBuyPrice2=2,
        PreBuyPrice3=3,
        PreBuyPrice4=4,
        PreBuyPrice5=5,
        TopBuyPrice=6,
        PreSalePrice1=7,
        PreSalePrice2=8,
        PreSalePrice3=9,
        PreSalePrice4=10,
        PreSalePrice5=11,
        PreSalePrice6=12,
        PreSalePrice7=13,
        PreSalePrice8=14,
        PreSalePrice9=15,
        PreSalePrice10=16,
        RetailPrice=17,
        TopSalePrice=18,
        LowSalePrice=19
    }

    /// <summary>
    /// 数量保留位数枚举
    /// </summary>
    public enum DigitType
    {
        /// <summary>
        /// 数量
        /// </summary>
        Qty=0,
        /// <summary>
        /// 单价
        /// </summary>
        Price=1,
        /// <summary>
        /// 金额
        /// </summary>
        Total=2,
        /// <summary>
        /// 优惠
        /// </summary>
        Discount=3,
        /// <summary>
        /// 税额
        /// </summary>
        Tax=4,
        /// <summary>
        /// 汇率
        /// </summary>
        ExchangeRate=5,
        /// <summary>
        /// 百分比
        /// </summary>
        Percentage=6,
        /// <summary>
        /// 换算率
        /// </summary>
        TranslateRate = 7

    }

}
