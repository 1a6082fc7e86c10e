/*
 * Defines the typed shape of a bill and its row types, all ObjectHashMapper subclasses whose
 * public fields hold a page's hash values. Bill holds header values, its BillExt totals, and lists
 * of Detail, AtypeDetail and BillPromotConfig rows. ListOf builds such row lists from the hash
 * with one FromDic call per row. Details and MultAtype start as empty lists, while Details2,
 * DetailsCombination and PromotConfig start as null, so code reading them must tell an absent list
 * from an empty one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 强类型的单据：由页面交来的单据哈希按字段名（不分大小写）填好，过账各步骤读写它
    /// </summary>
    [Serializable]
    public class Bill : ObjectHashMapper
    {
        #region 单据索引
        public int billnumberid;                //单据内码ID，新单为 -1
        public int billtype;                    //单据类型
        public int billid;
        /// <summary>
        /// String fields here start as empty strings rather than null. Numeric fields start at 0,
        /// and billdate starts at DateTime.MinValue.
        /// </summary>
        public string billcode = string.Empty;  //单据编号
        public DateTime billdate;               //单据日期
        public string billguid = string.Empty;  //单据草稿唯一编号
        public int flag;                        //0 仅保存，1 保存并过账
        public int isini;                       //是否期初
        public int ModifyAuditBill;             //修改已审核的单据
        public int newposbill;
        public int posbilltype;
        public int posid;
        public int billstate;
        public int billproperty;
        public int atid;                        //内控审核模板
        public int templatemessage;
        public int checkindex = -1;             //已确认过负库存提示的行号
        public string checke = string.Empty;    //制单人
        public string createid = string.Empty;
        public int frombillnumberid;
        public string comment = string.Empty;   //摘要
        public string explain = string.Empty;   //说明
        #endregion

        #region 往来、职员、仓库
        public string stypeid = string.Empty, stypeid2 = string.Empty;
        public string btypeid = string.Empty, bfullname = string.Empty;
        public string dealbtypeid = string.Empty, dealbname = string.Empty;
        public string etypeid = string.Empty, efullname = string.Empty;
        public string dtypeid = string.Empty;
        public string pTypeId = string.Empty;
        public string kfullname = string.Empty, kfullnamein = string.Empty;
        public string ktypeidout = string.Empty, ktypeidin = string.Empty;
        public string AtypeId1 = string.Empty;  //物资属性
        public int nid;                         //账户
        public int cid;                         //币种
        public decimal rate;                    //汇率
        public string fullname = string.Empty;  //币种名称
        public int costsale;                    //按成本出货
        public int backflag;
        public int Islend;
        public int ifmulaccount;
        public string vipcardno = string.Empty;
        public string couponinfo = string.Empty; //单据使用的优惠券编号（,编号1,编号2,）
        #endregion

        #region 金额
        public decimal totalmoney, ntotalmoney;
        public decimal totalInMoney, ntotalinmoney;
        public decimal preference, npreferencemoney;
        public decimal completetotal, ncompletetotal, ncomleteQty;
        public decimal invoicemoney, ninvoicemoney;
        public decimal ChargeOffTotal, NChargeOffTotal;
        public decimal tax, discount, vipczmoney, totalfreight, wxTotal;
        public string smsaraptotal = string.Empty;
        #endregion

        #region 物流、维修等其他表头项
        public string tel = string.Empty, waybillcode = string.Empty, goodsnumber = string.Empty, packway = string.Empty;
        /// <summary>
        /// alertDay and alertday differ only by case but are separate fields, one string and one
        /// int, like the two pairs below.
        /// </summary>
        public string alertDay = string.Empty; public int alertday;
        public string warehouseOutDay = string.Empty; public int warehouseoutday;
        public string StockInDeadline = string.Empty; public int stockindeadline;
        public string linkMan = string.Empty, linkTel = string.Empty, linkAddr = string.Empty;
        public string wxManID = string.Empty, buyDate = string.Empty, serial = string.Empty, errDes = string.Empty;
        public int jieJianBillNumberID, jieJianID, baoXiuBillNumberID, baoXiuID;
        public int ReceiveVisible, ifWX, IfBargainOn, IfCargo, IsNeedTransport, PayOnTheSpot;
        public string completedate = string.Empty;
        public int otherinouttype, czbeforetimes, sharemode, isfreightmoney, AssetBusinessTypeId;
        public string transportid = string.Empty, freightaddr = string.Empty, freightperson = string.Empty, freighttel = string.Empty;
        public string UF1 = string.Empty, UF2 = string.Empty, UF3 = string.Empty, UF4 = string.Empty, UF5 = string.Empty;
        public int promoruleid, beforepromobillnumberid;
        public string PromotionMsg = string.Empty, promonids = string.Empty;
        public int ifconfirm, feededucttype, transfertype, isyapi, adpricetype, chargeofftype, iscombinationstyle, isByLanvatoType;
        public string yapiorderid = string.Empty, DeliveryAddress = string.Empty, chargeoffbtypeid = string.Empty;
        public string transporterid = string.Empty, transporterfullname = string.Empty, transportno = string.Empty;
        public string shipperfullname = string.Empty, shipperperson = string.Empty, shippertel = string.Empty;
        #endregion

        #region 过账时算出的值
        public bool IsHaveAuditing;             //该单据类型是否设了审核流程
        public bool IsUseVipCz;                 //收款账户中有会员储值
        #endregion

        /// <summary>单据类型（枚举）</summary>
        public BillType BillType
        {
            // This is a plain cast: a billtype with no matching BillType member still yields a
            // value, just one without a name.
            get { return (BillType)billtype; }
        }

        /// <summary>汇总及制单人等由明细和会话得出的值</summary>
        public BillExt Ext = new BillExt();
        /// <summary>明细（出库明细）：哈希的 details，没有时为 detailsout</summary>
        public IList<Detail> Details = new List<Detail>();
        /// <summary>入库明细：哈希的 detailsin</summary>
        public IList<Detail> Details2;
        /// <summary>组合明细：哈希的 detailscombination</summary>
        public IList<Detail> DetailsCombination;
        /// <summary>多账户收付款：哈希的 multatype</summary>
        public IList<AtypeDetail> MultAtype = new List<AtypeDetail>();
        /// <summary>整单促销折扣：哈希的 promotconfig</summary>
        public IList<BillPromotConfig> PromotConfig;

        /// <summary>哈希中的行表（IDictionary 的列表）转成对象列表，没有该项时为 null</summary>
        internal static IList<T> ListOf<T>(IHashObject hash, string key) where T : ObjectHashMapper, new()
        {
            // A missing key, or a value that isn't a list, yields null rather than an empty list.
            IList rows = hash.GetValue<object>(key, null) as IList;
            if (rows == null) return null;
            // The result is built as a List<T> and returned as IList<T>, the type of the Bill list
            // fields it fills.
            List<T> list = new List<T>();
            // Rows are read in order, so the result keeps the hash's row order.
            foreach (object row in rows)
            {
                IDictionary<string, object> values = row as IDictionary<string, object>;
                // Entries that aren't string-keyed dictionaries are skipped without error, so the
                // result can be shorter than the input.
                if (values == null) continue;
                T item = new T();
                // Each row gets a new instance, so no state is shared between rows.
                item.FromDic(values);
                list.Add(item);
            }
            // A present but empty list gives an empty result, which callers can tell apart from
            // the null returned for a missing key.
            return list;
        }
    }

    /// <summary>
    /// 单据的汇总值与制单信息
    /// </summary>
    [Serializable]
    public class BillExt : ObjectHashMapper
    {
        public decimal totalQty;                //总数量
        public decimal totalMoney;              //总金额
        public string checkeID = string.Empty;  //制单人ID
        public string ktypeid = string.Empty, ktypeid2 = string.Empty, ktypeid3 = string.Empty;
        public int vipCardID;
        public string relateGive = string.Empty;
        public string okResultMsg = string.Empty; //保存成功时附加的提示
    }

    /// <summary>
    /// 单据明细的一行
    /// </summary>
    [Serializable]
    public class Detail : ObjectHashMapper
    {
        public int __rowIndex;                  //在单据表格中的行号（从 0 起）
        public int ID;
        public string typeid = string.Empty, usercode = string.Empty, fullname = string.Empty; //商品
        public string ktypeid = string.Empty, ktypeid2 = string.Empty; //出、入仓库
        public int CargoId, OutCargoId, InCargoId;
        public int itemid;                      //自由项
        /// <summary>
        /// ItemId reads and writes the same itemid field, so a value set through either name is
        /// seen through both.
        /// </summary>
        public int ItemId { get { return itemid; } set { itemid = value; } }
        /// <summary>
        /// iscombined (a string) and IsCombined (an int) are separate fields even though their
        /// names differ only in case.
        /// </summary>
        public string iscombined = string.Empty; public int IsCombined;
        /// <summary>
        /// producedate and validdate have no initializer and stay null until set, unlike serial and
        /// the other strings on this line.
        /// </summary>
        public string goodsnumber = string.Empty, producedate, validdate, serial = string.Empty, ifserial = string.Empty;
        /// <summary>
        /// eTypeId likewise starts as null.
        /// </summary>
        public string goodsbtypeid = string.Empty, entryCode = string.Empty, couponcode = string.Empty, eTypeId;
        public string Base = string.Empty;      //备注
        /// <summary>
        /// Comment is read-only and returns Base, so it changes only through Base.
        /// </summary>
        public string Comment { get { return Base; } }
        public decimal qty, price, total, discount, discountprice, discounttotal, tax, taxprice, taxtotal, TaxMoney;
        public decimal NSalePrice, NSaleTotal, NDiscountPrice, NTotal, NTaxPrice, NTaxTotal, NTaxMoney;
        public decimal MSalePrice, MDiscountPrice, MTaxPrice, MPrice, CurMSalePrice, CurMDiscountPrice, CurMTaxPrice;
        public int UnitId, NUnitId, munitid, isunittwo;
        /// <summary>
        /// MUnitId is a second name for munitid, just as GoodsNumberPrice is for goodsnumberprice.
        /// </summary>
        public int MUnitId { get { return munitid; } set { munitid = value; } }
        public decimal UnitRate, NUnitRate, MUnitRate, MQty, NQty;
        public string munit = string.Empty, MUnitMsg = string.Empty, NUnitMsg = string.Empty;
        public decimal costprice, costtotal, inputcostprice, handzerocost, GoodsCostPrice, goodscosttotal, goodsnumberprice;
        public decimal GoodsNumberPrice { get { return goodsnumberprice; } set { goodsnumberprice = value; } }
        public decimal completeqty, CompleteTotal, NCompleteTotal;
        public decimal invoiceqty, invoicemoney, ninvoicemoney, InvoiceMoneyEX, NInvoiceMoneyEX, InvoiceNQty, InvoiceCostPrice, InvoiceCostTotal;
        public decimal NBeforeTotal, NBeforePrice, chargeoffvalue, nchargeoffvalue, ReferPrice;
        /// <summary>
        /// beforetotal and beforeprice are strings, while NBeforeTotal and NBeforePrice on the line
        /// above are decimals.
        /// </summary>
        public string beforetotal = string.Empty, beforeprice = string.Empty;
        public decimal PickedQty, CheckQty, UnfinishedQty, InflowQty;
        public int DeliveryApplyBillId, DeliveryID, ombillid, orderid, frombillnumberid, frombillid, frombilltype;
        public int askbillid, askbillnumberid, LendBillID, LendBillNumberID, diyid;
        public int IsGift, IsPromotion, IsVipPoint, PromoType, BeforePromoID, PriceStyle, PriceDetailId, PriceRuleId;
        public string PriceSource = string.Empty, promonids = string.Empty;
        /// <summary>双计量单位等由该行得出的值</summary>
        public DetailExt Ext = new DetailExt();
    }

    /// <summary>
    /// 明细行的附加值
    /// </summary>
    [Serializable]
    public class DetailExt : ObjectHashMapper
    {
        public decimal unitrate;                //双计量单位的换算率
    }

    /// <summary>
    /// 多账户收付款的一行
    /// </summary>
    [Serializable]
    public class AtypeDetail : ObjectHashMapper
    {
        public int ID;
        public int nid;                         //账户
        public decimal total;                   //金额
        public string comment = string.Empty;
        public int vipcardid;
        public string tradeno = string.Empty, couponcode = string.Empty;
        public int paytype, yhtype;
        public decimal viptotal;
    }

    /// <summary>
    /// 整单促销的一项
    /// </summary>
    [Serializable]
    public class BillPromotConfig : ObjectHashMapper
    {
        /// <summary>
        /// This is the only field of a promotion entry, and it starts at 0.
        /// </summary>
        public decimal discount;
    }
}
