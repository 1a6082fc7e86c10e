namespace CarpaServer.PriceProtect
{
    /// <summary>
    /// 促销方案状态
    /// </summary>
    public enum PromoStylePtype
    {
        /// <summary>
        /// 购物金额促销
        /// </summary>
        BuyTotal = 0,
        /// <summary>
        /// 单品促销
        /// </summary>
        BuyPtype = 1,
        /// <summary>
        /// 临期促销
        /// </summary>
        BuyInDate = 2
    }
}
