// 以下enum值采用注释大括号模式是因为,fr报表要用到这些值,所以不能轻易添加,只能在后面加

using Carpa.Web.Ajax;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 该枚举对应的是对应单据的不同处理状态,在上游单据的明细里面的ext4字段里适用的值.
    /// </summary>
    public enum BillDetailState
    {
        /// <summary>
        /// 旧的单据,无此值只有null
        /// </summary>
        OldState = 1,

        /// <summary>
        /// 由商品单据进入付款单据时用到.
        /// </summary>
        PaymentByPType,

        /// <summary>
        /// 由商品单据进入采购发票单据时用到.
        /// </summary>
        CalledByBuyInvoice,

        /// <summary>
        /// 由商品单据进入采购退货单据时用到.
        /// </summary>
        CalledByBuyBack,

        /// <summary>
        /// 由商品单据进入采购换货单据时用到.
        /// </summary>
        CalledByBuyExChange,

        /// <summary>
        /// 采购调货单明细从采购进货单/采购发票单明细转来.
        /// </summary>
        FromBuyBill,

        /// <summary>
        /// 由商品单据进入销售发票单据时用到.
        /// </summary>
        CalledBySaleInvoice,

        /// <summary>
        /// 由商品单据进入销售退货单据时用到.
        /// </summary>
        CalledBySaleBack,

        /// <summary>
        /// 由商品单据进入销售换货单据时用到.
        /// </summary>
        CalledBySaleExChange,

        /// <summary>
        /// 由促销方案进入销售单据时用到.
        /// </summary>
        Promo,

        /// <summary>
        /// 销售单据由商品直接录入时，如果超过销售限价则修改为此状态.
        /// </summary>
        HighPrice,

        /// <summary>
        /// 销售调货单明细由销售单/销售发票单明细转来.
        /// </summary>
        FromSale,

        /// <summary>
        /// 由商品单据进入采购运费单据时用到.
        /// </summary>
        CalledByBuyReceipt,

        /// <summary>
        /// 由商品单据进入采购调价单据时用到.
        /// </summary>
        CalledByAppraisalBack,

        /// <summary>
        /// 由商品单据进入销售运费单据时用到.
        /// </summary>
        CalledBySaleReceipt,

        /// <summary>
        /// 由商品单据进入销货退回单据时用到.
        /// </summary>
        CalledBySendBack
    }

    /// <summary>
    /// 销售开单枚举
    /// </summary>
    public enum SaleBillEnum
    {

        /// <summary>
        /// 旧版本状态
        /// </summary>
        oldstate = 1,

        /// <summary>
        /// 客户、业务员、仓库储存到单据状态,用于初始化各种状态数据还原
        /// </summary>
        afterbill,

        /// <summary>
        /// 商品储存到单据状态,用于初始化各种状态数据还原
        /// </summary>
        afterptype,

        /// <summary>
        /// 存储销售发票状态
        /// </summary>
        aftersaleinvoice,

        /// <summary>
        /// 存储销售退货状态
        /// </summary>
        aftersaleback,

        /// <summary>
        /// 存储销售换货状态
        /// </summary>
        aftersalechange,

        /// <summary>
        /// 存储销售费用分摊状态
        /// </summary>
        aftersalecostallocation,

        /// <summary>
        /// 存储销售策略优惠状态
        /// </summary>
        afterpromo,

        /// <summary>
        /// 超过限价提示状态
        /// </summary>
        afterhighprice
    }

    /// <summary>
    /// 采购开单枚举
    /// </summary>
    public enum BuyBillEnum
    {
        /// <summary>
        /// 旧版本状态
        /// </summary>
        oldstate = 1,

        /// <summary>
        /// 客户、业务员、仓库储存到单据状态,用于初始化各种状态数据还原
        /// </summary>
        afterbill,

        /// <summary>
        /// 商品储存到单据状态,用于初始化各种状态数据还原
        /// </summary>
        afterptype,

        /// <summary>
        /// 存储采购发票状态
        /// </summary>
        afterbuyinvoice,

        /// <summary>
        /// 存储采购退货状态
        /// </summary>
        afterbuyback,

        /// <summary>
        /// 存储采购换货状态
        /// </summary>
        afterbuychange,

        /// <summary>
        /// 存储采购费用分摊状态
        /// </summary>
        afterbuycostallocation
    }

    /// <summary>
    /// 采购发票枚举
    /// </summary>
    public enum BuyAppraisalBillEnum
    {
        /// <summary>
        /// 带出单价状态 shortcut to: appraisalEntriesDom.appraisalEntryDom.NEntryDom.InitPrice(pTypeID);
        /// </summary>
        haveprice = 1,
        /// <summary>
        /// haveprice is 1, so afterbill is 2 and afterptype is 3, the same values as in
        /// SaleBillEnum and BuyBillEnum.
        /// </summary>
        afterbill,
        afterptype
    }

    /// <summary>
    /// 采购进货退回枚举
    /// </summary>
    public enum BuyBackBillEnum
    {
        /// <summary>
        /// 旧版本状态
        /// </summary>
        oldstate = 1,

        /// <summary>
        /// 由采购进货单获取过来的状态
        /// </summary>
        getbuybill,

        /// <summary>
        /// 客户、业务员、仓库储存到单据状态,用于初始化各种状态数据还原
        /// </summary>
        afterbill,

        /// <summary>
        /// 商品储存到单据状态,用于初始化各种状态数据还原
        /// </summary>
        afterptype,

        /// <summary>
        /// 存储采购发票状态
        /// </summary>
        afterbuyinvoice
    }

    /// <summary>
    /// afterbill is 1, afterptype 2, aftersaleinvoice 3 and insalebill 4. The same names have other
    /// values elsewhere: afterbill is 2 in SaleBillEnum and 3 in BuyBackBillEnum. Never convert
    /// between these enums by number.
    /// </summary>
    public enum SaleBackBillEnum
    {
        afterbill = 1,/// <summary>客户、业务员、仓库储存到单据状态,用于初始化各种状态数据还原 </summary>
        afterptype,/// <summary>商品储存到单据状态,用于初始化各种状态数据还原</summary>
        aftersaleinvoice,/// <summary>存储销售发票状态</summary>
        insalebill      /// <summary>销售单中可销售退货商品数据储存状态</summary>
    }

    /// <summary>
    /// 销售发票枚举
    /// </summary>
    public enum SaleSendInvoiceBillEnum
    {
        /// <summary>
        /// afterbill is 1 and afterptype is 2. Unlike SaleBillEnum, there is no oldstate here.
        /// </summary>
        afterbill = 1,/// <summary>客户、业务员、仓库储存到单据状态,用于初始化各种状态数据还原 </summary>
        afterptype  /// <summary>商品储存到单据状态,用于初始化各种状态数据还原</summary>
    }

    /// <summary>
    /// 采购调价单开单站态枚举
    /// </summary>
    public enum AppraisalInStockBillEnum
    {
        /// <summary>
        /// These explicit values must stay fixed. afterbuyinvoice is 2 here and in
        /// AppraisalBackStockBillEnum.
        /// </summary>
        oldstate = 1,/// <summary>旧版本状态</summary>
        afterbuyinvoice = 2, /// <summary>调价成功后采购发票储存状态</summary>
        afterappraisalback = 3/// <summary>调价成功后采购退货储存状态</summary>
    }

    /// <summary>
    /// 采购调价退货单开单站态枚举
    /// </summary>
    public enum AppraisalBackStockBillEnum
    {
        oldstate = 1,/// <summary>旧版本状态</summary>
        /// <summary>
        /// Implicitly 2, following oldstate 1.
        /// </summary>
        afterbuyinvoice  /// <summary>调价成功后采购发票储存状态</summary>
    }

    /// <summary>
    /// 销货退回单开单站态枚举
    /// </summary>
    public enum SendPtypeBackBillEnum
    {
        /// <summary>
        /// This is the only member, with value 1. The trailing comma lets a new state be appended
        /// directly.
        /// </summary>
        aftersaleinvoice = 1,/// <summary>存储销售发票状态</summary>
    }

    /// <summary>
    /// 销货单开单站态枚举
    /// </summary>
    public enum SendPtypeBillEnum
    {
        /// <summary>
        /// aftersaleinvoice is 3 here but 1 in SendPtypeBackBillEnum.
        /// </summary>
        oldstate = 1,/// <summary>旧版本状态</summary>
        aftersendback = 2,/// <summary>存储销货退回状态</summary>
        aftersaleinvoice = 3/// <summary>存储销售发票状态</summary>        
    }
    /// <summary>
    /// 冲账类型
    /// </summary>
    public enum ChargeOffTypeEnum
    {
        /// <summary>
        /// Unlike the bill-state enums above, numbering starts at 0, so default(ChargeOffTypeEnum)
        /// is RecOffSetPay. AdvPayIntoRec is 5.
        /// </summary>
        RecOffSetPay,
        AdvRecOffSetAdvPay,
        RecIntoRec,
        PayIntoPay,
        AdvRecIntoPay,
        AdvPayIntoRec
    }
}
