/*
 * Declares a base bill service that creates, loads by integer bill number and saves, extended by
 * goods and money bill services.
 */
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据服务接口
    /// </summary>
    public interface IBillServiceHelper
    {
        IHashObject NewBill();
        IHashObject LoadBill(int billNumberId);
        IHashObjectList SaveBill(IHashObject bill);
    }

    /// <summary>
    /// 商品类单据服务接口
    /// </summary>
    public interface IGoodsBillHelper : IBillServiceHelper
    {
        /// <summary>
        /// Both derived interfaces declare GridQueryInfo with the same signature, so one class
        /// implementing both satisfies them with a single method.
        /// </summary>
        IHashObject GridQueryInfo(HashObject info);
        IHashObject QueryPtypeEntryCode(HashObject info);
        IHashObjectList QueryPtypeEntryCodeAndPtypeExt(HashObject info);
        IHashObjectList QueryPtypeBaseInfoByAllData(HashObject info);
    }

    /// <summary>
    /// 钱类单据服务接口
    /// </summary>
    public interface IMoneyBillHelper : IBillServiceHelper
    {
        IHashObject GridQueryInfo(HashObject info);
    }
}
