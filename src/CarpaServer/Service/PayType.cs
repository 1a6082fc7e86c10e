/*
 * Payment channels are numbered from 1, so 0 matches no member.
 */
namespace CarpaServer.Service
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public enum PayType
    {
        AliPay = 1,
        WxPay = 2,
        AllInPay = 3
    }
}
