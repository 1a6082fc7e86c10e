using Carpa.Web.Ajax;

namespace CarpaServer.Common
{
    /// <summary>
    /// 单据类型
    /// </summary>
    [WebType]
    public enum BillType
    {
        #region 前进财务 Ac
        /// <summary>
        /// 费用支出
        /// </summary>
        CASH_EXPENSE_VCHTYPE = 35,
        /// <summary>
        /// 赊销
        /// </summary>
        LEND_SALE_VCHTYPE = 89,
        /// <summary>
        /// 赊购
        /// </summary>
        BORROW_BUY_VCHTYPE = 73,
        /// <summary>
        /// 发货
        /// </summary>
        SEND_GOODS_VCHTYPE = 119,
        /// <summary>
        /// 收货
        /// </summary>
        GET_GOODS_VCHTYPE = 120,
        /// <summary>
        /// 资金调拨扣减
        /// </summary>
        MONEY_REDUCE_VCHTYPE =130,
        /// <summary>
        /// 资金调拨增加
        /// </summary>
        MONEY_ADD_VCHTYPE = 131,
        /// <summary>
        /// 期初应收款
        /// </summary>
        GET_TO_INIT_VCHTYPE  =132,
        /// <summary>
        /// 期初预付款
        /// </summary>
        EXPENSE_TO_INIT_VCHTYPE = 133,
        /// <summary>
        /// 收款
        /// </summary>
        GET_MONEY_VCHTYPE = 117,
        /// <summary>
        /// 付款
        /// </summary>
        SEND_MONEY_VCHTYPE = 118,
        /// <summary>
        /// 盘点
        /// </summary>
        COUNT_VCHTYPE = 125,
        /// <summary>
        /// 销售返修
        /// </summary>
        GUESTSALEBACK_VCHTYPE = 302,
        /// <summary>
        /// 返修收货
        /// </summary>
        GUESTGET_VCHTYPE = 303,
        /// <summary>
        /// 返修付款
        /// </summary>
        GUESTPAY_VCHTYPE = 304,

        //5.0单据新增

        /// <summary>
        /// 收款认领
        /// </summary>
        GATHERING_VCHTYPE = 4,
        /// <summary>
        /// 其他支出
        /// </summary>
        EXPENSE_HAPPEN_VCHTYPE = 5,
        /// <summary>
        /// 采购退货
        /// </summary>
        BUYBACK_VCHTYPE = 6,
        /// <summary>
        /// 存货报损
        /// </summary>
        LOSE_VCHTYPE = 9,
        /// <summary>
        /// 费用摊销
        /// </summary>
        EXPENSE_ALLOCATE_VCHTYPE = 10,
        /// <summary>
        /// 销售出库
        /// </summary>
        SALE_VCHTYPE = 11,
        /// <summary>
        /// 采购入库
        /// </summary>
        GET_VCHTYPE = 14,
        /// <summary>
        /// 生产加工出库
        /// </summary>
        PRODUCE_VCHTYPE = 16,
        /// <summary>
        /// 存货调拨
        /// </summary>
        ALLOT_VCHTYPE = 17,
        /// <summary>
        /// 调价
        /// </summary>
        PRICE_ALLOT_VCHTYPE = 21,
        /// <summary>
        /// 门店调拨申请
        /// </summary>
        POS_ALLOTAPPLY_VCHTYPE = 22,
        /// <summary>
        /// 采购
        /// </summary>
        BUY_VCHTYPE = 34,
        /// <summary>
        /// 采购费用
        /// </summary>
        EXPENSE_VCHTYPE = 36,
        /// <summary>
        /// 销售退货
        /// </summary>
        SALEBACK_VCHTYPE = 45,
        /// <summary>
        /// 销售调价
        /// </summary>
        CHANGE_PRICE_VCHTYPE = 57,
        /// <summary>
        /// 付款申请
        /// </summary>
        PAYMENT_VCHTYPE = 66,
        /// <summary>
        /// 其他暂存（预付款）
        /// </summary>
        BORROW_VCHTYPE = 71,
        /// <summary>
        /// 其他暂存（预付款）
        /// </summary>
        BORROWBACK_VCHTYPE = 72,
        /// <summary>
        /// 款项转账
        /// </summary>
        MONEY_CHANGE_VCHTYPE = 77,
        /// <summary>
        /// 固定资产折旧
        /// </summary>
        FIXED_DEPRECIATION_VCHTYPE = 78,
        /// <summary>
        /// 固定资产采购
        /// </summary>
        FIXED_BUY_VCHTYPE = 84,
        /// <summary>
        /// 固定资产销售
        /// </summary>
        FIXED_SALE_VCHTYPE = 85,
        /// <summary>
        /// 其他暂存（预收款）
        /// </summary>
        LEND_VCHTYPE = 87,
        /// <summary>
        /// 其他暂存（预收款）
        /// </summary>
        LENDBACK_VCHTYPE = 88,
        /// <summary>
        /// 其他收入
        /// </summary>
        OTHER_INCOME_VCHTYPE = 93,
        /// <summary>
        /// 收款认领出账
        /// </summary>
        GETMONEY_REDUCE_VCHTYPE = 115,
        /// <summary>
        /// 收款认领入账
        /// </summary>
        GETMONEY_ADD_VCHTYPE = 116,
        /// <summary>
        /// 领料
        /// </summary>
        GIVEME_VCHTYPE = 126,
        /// <summary>
        /// 生产加工入库
        /// </summary>
        PRODUCE_MOUDLE_VCHTYPE = 127,
        /// <summary>
        /// 门店付款认领入账
        /// </summary>
        PUTMONEY_ADD_VCHTYPE = 128,
        /// <summary>
        /// 门店付款认领出账
        /// </summary>
        PUTMONEY_REDUCE_VCHTYPE = 129,
        /// <summary>
        /// 给料
        /// </summary>
        GIVE_VCHTYPE = 139,
        /// <summary>
        /// 代销-发货
        /// </summary>
        COMMISSION_SALE_SEND_VCHTYPE = 140,
        /// <summary>
        /// 代销-收款
        /// </summary>
        COMMISSION_SALE_GATHERING_VCHTYPE = 141,
        /// <summary>
        /// 代销-退货
        /// </summary>
        COMMISSION_SALE_BACK_VCHTYPE = 142,
        /// <summary>
        /// 代销-价格调整
        /// </summary>
        COMMISSION_SALE_CHANGE_PRICE_VCHTYPE = 143,
        /// <summary>
        /// 代购-收货
        /// </summary>
        COMMISSION_BUY_SEND_VCHTYPE = 144,
        /// <summary>
        /// 代购-付款
        /// </summary>
        COMMISSION_BUY_GATHERING_VCHTYPE = 145,
        /// <summary>
        /// 代购-退货
        /// </summary>
        COMMISSION_BUY_BACK_VCHTYPE = 146,
        /// <summary>
        /// 代购-价格调整
        /// </summary>
        COMMISSION_BUY_CHANGE_PRICE_VCHTYPE = 147,
        /// <summary>
        /// 返利单
        /// </summary>
        ADVANTAGE_VCHTYPE = 148,
        /// <summary>
        /// 保价单
        /// </summary>
        PRICEPROTECT_VCHTYPE = 149,
        /// <summary>
        /// 返利收祥单
        /// </summary>
        ADVANTAGE_GET_VCHTYPE = 150,
        /// <summary>
        /// 销售订单
        /// </summary>
        SALEORDER_VCHTYPE = 300,
        /// <summary>
        /// 采购订单
        /// </summary>
        BUYORDER_VCHTYPE = 301,
        /// <summary>
        /// 零售开单
        /// </summary>
        RETAILSALE_VCHTYPE = 305,
        /// <summary>
        /// 库存盘点单
        /// </summary>
        StockCheck_VCHTYPE = 306,

        /// <summary>
        /// 保价收祥单
        /// </summary>
        PRICEPROTECT_GET_VCHTYPE = 151,
        /// <summary>
        /// 调整单-调入
        /// </summary>
        GOOGSLOCAL_IN_VCHTYPE = 152,
        /// <summary>
        /// 调整单-调出
        /// </summary>
        GOOGSLOCAL_OUT_VCHTYPE = 153,
        /// <summary>
        /// 调整单
        /// </summary>
        GOOGSLOCAL_CHANGE_VCHTYPE = 154,
        /// <summary>
        /// 规格变换申请单
        /// </summary>
        GOOGS_EXCHANGE_VCHTYPE = 155,
        /// <summary>
        /// 维修委托单
        /// </summary>
        GOODS_REPAIR_ENGAGE_VCHTYPE = 156,
        /// <summary>
        /// 维修处理单
        /// </summary>
        GOODS_REPAIR_DEAL_VCHTYPE = 157,
        /// <summary>
        /// 费用支出凭证
        /// </summary>
        EXPENSE_CASH_VCHTYPE = 158,

        /// <summary>
        /// 记账凭证
        /// </summary>
        ACCOUNT_CREDENCE_VCHTYPE=159,
        /// <summary>
        /// 规格变换-销售
        /// </summary>
        SALEGOODS_EXCHANGE_VCHTYPE=160,
        /// <summary>
        /// 规格变换-采购
        /// </summary>
        BUYGOODS_EXCHANGE_VCHTYPE = 161,

        /// <summary>
        /// 确认开票-销售
        /// </summary>
        INVOICE_SALE_VCHTYPE=162,
        /// <summary>
        /// 确认开票-采购
        /// </summary>
        INVOICE_BUY_VCHTYPE = 163,
        /// <summary>
        /// 提成规则
        /// </summary>
        TC_RULE_VCHTYPE = 164,

        /// <summary>
        /// 维修业务 - 借件单
        /// </summary>
        WX_JIEJIAN_VCHTYPE = 165,

        /// <summary>
        /// 维修业务 - 自用单
        /// </summary>
        WX_SELF_VCHTYPE = 166,

        /// <summary>
        /// 维修业务 - 归还单
        /// </summary>
        WX_GETBACK_VCHTYPE = 167,

        /// <summary>
        /// 维修业务 - 换机单
        /// </summary>
        WX_REPLACE_VCHTYPE = 168,

        /// <summary>
        /// 维修业务 - 送机单
        /// </summary>
        WX_SEND_VCHTYPE = 169,

        /// <summary>
        /// 维修业务 - 返机单
        /// </summary>
        WX_SENDBACK_VCHTYPE = 170,

        /// <summary>
        /// 维修业务 - 通话记录单
        /// </summary>
        WX_CALL_VCHTYPE = 171,

        /// <summary>
        /// 维修业务 - 回访记录单
        /// </summary>
        WX_GOTO_VCHTYPE = 172,

        /// <summary>
        /// 维修业务 - 仓库入库单
        /// </summary>
        WX_IN_VCHTYPE = 173,

        /// <summary>
        /// 维修业务 - 仓库出库单
        /// </summary>
        WX_OUT_VCHTYPE = 174,
        
        /// <summary>
        /// 维修业务 - 仓库盘点单
        /// </summary>
        WX_MOVE_VCHTYPE = 175,

        /// <summary>
        /// 维修套餐
        /// </summary>
        QP_REPAIR_MEAL_VCHTYPE=176,

        /// <summary>
        /// 维修 - 维修评估
        /// </summary>
        QP_WX_EVALUATION_VCHTYPE = 177,
        /// <summary>
        /// 维修 - 快修
        /// </summary>
        QP_WX_QUICKREPAIR_VCHTYPE = 178,
        /// <summary>
        /// 维修 - 清洗
        /// </summary>
        QP_WX_WASH_VCHTYPE = 179,
        /// <summary>
        /// 维修 - 旧机回收
        /// </summary>
        QP_WX_RECYCLE_VCHTYPE = 180,

        /// <summary>
        /// VIP - VIP充值
        /// </summary>
        QP_VIP_CZMONEY_VCHTYPE = 181,

        /// <summary>
        /// VIP - VIP改时
        /// </summary>
        QP_VIP_WASHTIME_VCHTYPE = 182,

        /// <summary>
        /// 积分管理 - 积分变更
        /// </summary>
        QP_CENTCHANGE_VCHTYPE = 183,

        /// <summary>
        /// 批复通知单
        /// </summary>
        PRICERESPONSE_VCHTYPE = 184,

        /// <summary>
        /// 物价核算查询任务
        /// </summary>
        PRICEQUERY_VCHTYPE = 185,

        /// <summary>
        /// 维修保险单
        /// </summary>
        QP_INSURANCEBILL_VCHTYPE =186,

        /// <summary>
        /// 门店调拨-调出
        /// </summary>
        STYPE_ALLOTOUT_VCHTYPE = 187,

        /// <summary>
        /// 门店调拨-调入
        /// </summary>
        STYPE_ALLOTIN_VCHTYPE = 188,

        /// <summary>
        /// 预收款单
        /// </summary>
        PREGATHER_VCHTYPE = 189,

        /// <summary>
        /// 预付款单
        /// </summary>
        PREPAY_VCHTYPE = 190,

        /// <summary>
        /// 旧机领用
        /// </summary>
        QP_PICKING_VCHTYPE = 191,

        /// <summary>
        /// 旧机退货
        /// </summary>
        QP_BACKINGOUT_VCHTYPE = 192,

        /// <summary>
        /// 调拨收货（报废机存证）
        /// </summary>
        QP_REPAIRTOOLSIN_VCHTYPE = 193,

        /// <summary>
        /// 调拨送回（报废机归还第二版）
        /// </summary>
        QP_REPAIRTOOLSOUT_VCHTYPE = 194,

        /// <summary>
        /// 接待登记
        /// </summary>
        QP_RECEPTIONREG_VCHTYPE = 195,

        /// <summary>
        /// 应急班
        /// </summary>
        QP_SUCCOR_VCHTYPE = 196,

        /// <summary>
        /// 维修提货
        /// </summary>
        QP_PICKINGBACK_VCHTYPE = 197,

        /// <summary>
        /// 采维修电话回访
        /// </summary>
        QP_REPAIRTALKBACK_VCHTYPE = 198,
        /// <summary>
        /// 手机三包单
        /// </summary>
        QP_ThreePacketsBill_VCHTYPE = 200,
        /// <summary>
        /// 其他入库单
        /// </summary>
        OTHERINBILLL_VCHTYPE = 201,
        /// <summary>
        /// 其他出库单
        /// </summary>
        OTHEROUTBILL_VCHTYPE=202,
        /// <summary>
        /// 非批量加工单(分割单/组合单)
        /// </summary>
        SERIALEDIVILL_VCHTYPE =203,
        /// <summary>
        /// 采购申请单
        /// </summary>
        BUYREQUESTBILL_VCHTYPE = 204,
        /// <summary>
        /// 采购劳务单
        /// </summary>
        BUYSHAREFEEBILL_VCHTYPE=205,
        /// <summary>
        /// 销售劳务单
        /// </summary>
        SALESHAREFEEBILL_VCHTYPE=206,
        /// <summary>
        /// 确认开票-销售-企业计量单位单据-工业版
        /// </summary>
        QP_INVOICE_SALE_VCHTYPE = 207,
        /// <summary>
        /// 公车报销登记单
        /// </summary>
        CARUSE_ENROL_VCHTYPE = 208,
        /// <summary>
        /// 公车费用登记单
        /// </summary>
        CAR_EXPENSE_VCHTYPE = 209,

        /// <summary>
        /// 收/付款单
        /// </summary>
        VoucherBill_PassVch = 210,
        /// <summary>
        /// 调价单工业版
        /// </summary>
        PriceBaseData_VCHTYPE = 211,

        /// <summary>
        /// 固定资产处置-新增
        /// </summary>
        FIXED_ADD_VCHTYPE = 212,
        /// <summary>
        /// 固定资产处置-减少
        /// </summary>
        FIXED_REDUCE_VCHTYPE = 213,
        /// <summary>
        /// 固定资产调拨 存货的DEP单据
        /// </summary>
        DEP_VCHTYPE = 214,

        /// <summary>
        /// 销售退货单
        /// </summary>
        RetailBackBill = 215,

        /// <summary>
        /// 促销管理
        /// </summary>
        PromoRuleBill=216,
        /// <summary>
        /// 复合调价
        /// </summary>
        COMPLEX_PRICERULE = 217,

        /// <summary>
        /// 固定资产盘点任务单
        /// </summary>
        FIXED_CHECK=307,

        /// <summary>
        /// 普通收/付款单-通用
        /// </summary>
        VoucherCommonlyBill_PassVch=308,
        /// <summary>
        /// 309 to 312 continue the run after 308 with no gaps. 313 is also taken, by
        /// COMBINATION_ORDERBILL_VCHTYPE near the end of the enum. The compiler accepts two members
        /// with the same value without complaint, so check the whole enum, not just the
        /// neighbouring lines, before picking a number for a new bill type.
        /// </summary>
        COMMISSIONPLANSETTING = 309,
        CAPITAL_TRANSFER = 310,
        NEW_TC_BILL_VCHTYPE = 311,
        QP_VIP_PLADDMONEY_VCHTYPE = 312,

        /// <summary>
        /// 消费券批量出入库单
        /// </summary>
        COUPON_INBILL_VCHTYPE = 423,
        /// <summary>
        /// 424 to 426 extend the batch bill at 423 as one consecutive coupon block. 427, directly
        /// after, is already used by a different bill type, so a new coupon bill cannot take the
        /// next number.
        /// </summary>
        COUPON_OUTBILL_VCHTYPE = 424,
        COUPON_ALLOTBILL_VCHTYPE = 425,
        COUPON_BACKBILL_VCHTYPE = 426,
        QP_VIP_VIPCENTTOMONEY_VCHTYPE = 427,//会员积分转储值单
        /// <summary>
        /// 326 to 329 are declared here, between the 420s and the 400s. Enum.GetValues returns
        /// members sorted by value, not in the order written, so code that lists bill types will
        /// not see this block where it sits in the source.
        /// </summary>
        DELIVERYAPPLYBILL_VCHTYPE = 326,//门店要货申请单
        DElIVERYBILL_VCHTYPE = 327,//门店配送单
        DElIVERYBACKBILL_VCHTYPE = 328,//门店配送退货单
        DElIVERYChECKBILL_VCHTYPE = 329,//门店配送验收单
        /// <summary>
        /// This is an alias, not a new value: it equals PromoRuleBill, 216. Casting 216 gives a
        /// value equal to both names, ToString may print either name, and a switch cannot have case
        /// labels for both, since they are the same constant. Enum.Parse accepts either name.
        /// </summary>
        促销政策单 = PromoRuleBill,//品牌结算按明细行的促销政策
        /// <summary>
        /// Unlike the line above, this is a value of its own, 430. It sits above the coupon block
        /// at 423 to 427 rather than next to the promotion rule bill at 216.
        /// </summary>
        消费券政策单 = 430,//品牌结算按明细行的消费券政策

        /// <summary>
        /// 400 to 405 are consecutive. 406 is COMBINATION_TEMPLATE, and 410 to 427, 430 and 450 are
        /// spread further through the enum, so a new value in the 400s must be checked against all
        /// of them.
        /// </summary>
        APPRAISAL_VCHTYPE = 400,//评估核定单
        /// <summary>
        /// The return bill takes the value one above its forward bill, as 402 and 403 also do.
        /// </summary>
        APPRAISAL_BACK_VCHTYPE = 401,//评估核定单退
        SEND_VCHTYPE = 402,//回购发货单
        SEND_BACK_VCHTYPE = 403,//回购发货单退
        BUY_RECEIPT_VCHTYPE = 404,//采购签收单
        SALE_RECEIPT_VCHTYPE = 405,//销售签收单
        //微学堂注销单
        WLCancelAfterVerification = 450,
        /// <summary>
        /// 固定资产变更
        /// </summary>
        FIXED_CHANGE_VCHTYPE = 410,
        /// <summary>
        /// 固定资产拆分
        /// </summary>
        FIXED_SPLITE_VCHTYPE = 411,

        /// <summary>
        /// 联运上架单
        /// </summary>
        ONSHELVESBILL_VCHTYPE = 412,
        /// <summary>
        /// 联运提货单
        /// </summary>
        PICKBILL_VCHTYPE = 413,

        /// <summary>
        /// 联运发货单
        /// </summary>
        TRANSPORTBILL_VCHTYPE = 414,

        /// <summary>
        /// 联运劳务签收单
        /// </summary>
        TRANSPORTSHAREFEEBILL_VCHTYPE = 415,

        #region 有限仓存管理 Sale

        /// <summary>
        /// 有限审批 入库通知单查询
        /// </summary>
        LIMIT_STORAGE_STOCKINBILL_QUERY = 418,
        /// <summary>
        /// 有限审批 出库通知单出库查询
        /// </summary>
        LIMIT_STORAGE_STOCKOUTBILL_QUERY = 419,
        /// <summary>
        /// 有限審批 調撥申請/調出單
        /// </summary>
        LIMIT_STORAGE_ALLOTBILL_QUERY = 420,
        /// <summary>
        /// 期初录入来料加工出库
        /// </summary>
        LIMIT_INI_ENTITYSTOCKOUT = 421,
        /// <summary>
        /// 期初录入来料加工入库
        /// </summary>
        LIMIT_INI_ENTITYPUTINSTORAGE = 422,
        #endregion
        #region 工作流模版  数据库里面要求的数是3-6位
        /// <summary>
        /// 流程模板
        /// </summary>
        COMBINATION_TEMPLATE = 406,
        #endregion
        
        /// <summary>
        /// 直联-组合采购单
        /// </summary>
        COMBINATION_ORDERBILL_VCHTYPE = 313,
        /// <summary>
        /// 直联-组合销售单
        /// </summary>
        COMBINATION_SALEBILL_VCHTYPE = 12,
        /// <summary>
        /// 直联-组合退货单
        /// </summary>
        COMBINATION_SALEBACKBILL_VCHTYPE = 46
        #endregion

    }

    /// <summary>
    /// 单据状态
    /// </summary>
    [WebType]
    public enum BillState
    {
        /// <summary>
        /// 已过账
        /// </summary>
        PassVch = 0,
        /// <summary>
        /// 待审核
        /// </summary>
        Auditing = 1,
        /// <summary>
        /// 已红冲
        /// </summary>
        RedBill = 2,

        //订单共同状态

        /// <summary>
        /// 订单已完成
        /// </summary>
        OrderDone = 3,
        /// <summary>
        /// 订单已结束
        /// </summary>
        OrderEnd = 4,
        /// <summary>
        /// 订单已执行
        /// </summary>
        OrderUsing = 5,

        //采购订单特有

        /// <summary>
        /// 订单核对
        /// </summary>
        OrderBuildSale = 6,

        //销售订单特有
        /// <summary>
        /// 发货单已生成
        /// </summary>
        IncludeFile = 7,

        //价格

        /// <summary>
        /// 未过期(生效状态)
        /// </summary>
        InText = 8,
        /// <summary>
        /// 已停用
        /// </summary>
        StopBuy = 9,

        //购进发票和销售发票

        /// <summary>
        /// 已开票
        /// </summary>
        PtypeStop = 10,
        /// <summary>
        /// 开票完毕
        /// </summary>
        CompleteTotal = 11,

        //费用分摊

        /// <summary>
        /// 已摊销
        /// </summary>
        Solved = 12,

        //库存盘点

        /// <summary>
        /// 暂存
        /// </summary>
        SateNull = 13,
        /// <summary>
        /// 盘点完毕
        /// </summary>
        Tally = 14,
        /// <summary>
        /// 复查中
        /// </summary>
        ReCheck = 15,
        /// <summary>
        /// 财务确认
        /// </summary>
        FConfirm = 16,

        /// <summary>
        /// 作废 专门用于收付款认领确认中的 暂存状态
        /// </summary>
        Invaild = 17,

        /// <summary>
        /// 接受承兑
        /// </summary>
        Accept = 18,
        /// <summary>
        /// 拒绝承兑
        /// </summary>
        Reject = 19,
        /// <summary>
        /// 接受承兑单
        /// </summary>
        Refrence = 20,

    }

     /// <summary>
     /// No member has the value 0, so default(CarRepairState), and any field of this type never
     /// assigned, matches none of the names below and is not Booker. The named states are numbered
     /// 1 to 4 in the order listed.
     /// </summary>
     [WebType]
    public enum CarRepairState
    {
        /// <summary>
        /// 订维修单
        /// </summary>
        Booker = 1,
        /// <summary>
        /// 在修
        /// </summary>
        InRepair = 2,
        /// <summary>
        /// 维修结算
        /// </summary>
        RepairBalance = 3,
        /// <summary>
        /// 已结算
        /// </summary>
        Balance = 4,
    }

}
