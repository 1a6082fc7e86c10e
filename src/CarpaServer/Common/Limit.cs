/*
 * Exposes each operator permission as a read-only bool property that asks GetValue whether the
 * logged-in operator holds the matching OperatorLimit code. The first check in a session runs the
 * stored procedure Gp_GetOperatorLimit for UserInfo.UserID. It keeps the returned codes as a
 * case-insensitive set in session state under one key. Later checks in that session only test
 * membership in that set. InvalidateCache drops the set so the next check reloads it. All of this
 * reads HttpContext.Current.Session, so it works only inside a request that has session state.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer
{
    /// <summary>
    /// 操作员权限：登录操作员所有的权限从账套读出后在会话中缓存
    /// </summary>
    public static partial class Limit
    {
        /// <summary>
        /// GetValue and InvalidateCache share this one session slot; if they used different keys,
        /// clearing would leave the old set in place.
        /// </summary>
        private const string SessionKey = "OperatorLimits";

        /// <summary>天通PAY支付设置 - 新增</summary>
        public static bool LIMIT_ALLINPAYSET_ADD
        {
            // Like every property below, this does no work of its own. The answer is whatever
            // GetValue finds for the constant's text, so renaming the property changes nothing
            // about the check, while changing the OperatorLimit value does.
            get { return GetValue(OperatorLimit.LIMIT_ALLINPAYSET_ADD); }
        }

        /// <summary>天通PAY支付设置 - 修改</summary>
        public static bool LIMIT_ALLINPAYSET_EDIT
        {
            // Add and edit are separate codes, and nothing here derives one from the other, so an
            // operator may hold either, both or neither.
            get { return GetValue(OperatorLimit.LIMIT_ALLINPAYSET_EDIT); }
        }

        /// <summary>查看成本价</summary>
        public static bool LIMIT_CHECKCOSTPRICE
        {
            // Reading any of these properties costs a database call when no set is cached yet, so
            // the first check of a session is slower than later ones.
            get { return GetValue(OperatorLimit.LIMIT_CHECKCOSTPRICE); }
        }

        #region 其他权限
        /// <summary>
        /// GetValue accepts any string, so a new permission needs only one more line of this form
        /// that points at its OperatorLimit constant.
        /// </summary>
        public static bool LIMIT_ARAPBILLEDIT_SETMSG { get { return GetValue(OperatorLimit.LIMIT_ARAPBILLEDIT_SETMSG); } }
        public static bool LIMIT_ATYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_ATYPE_COMMENT_QUERY); } }
        public static bool LIMIT_ATYPE_LINKMAN_QUERY { get { return GetValue(OperatorLimit.LIMIT_ATYPE_LINKMAN_QUERY); } }
        public static bool LIMIT_ATYPE_NAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_ATYPE_NAME_QUERY); } }
        public static bool LIMIT_ATYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_ATYPE_PYCODE_QUERY); } }
        public static bool LIMIT_ATYPE_TEL_QUERY { get { return GetValue(OperatorLimit.LIMIT_ATYPE_TEL_QUERY); } }
        public static bool LIMIT_AUDITING_BILL_STOCK { get { return GetValue(OperatorLimit.LIMIT_AUDITING_BILL_STOCK); } }
        public static bool LIMIT_BILL_UPLOADFILES { get { return GetValue(OperatorLimit.LIMIT_BILL_UPLOADFILES); } }
        public static bool LIMIT_BTYPERECONCILIATION_SEARCH { get { return GetValue(OperatorLimit.LIMIT_BTYPERECONCILIATION_SEARCH); } }
        /// <summary>
        /// Field-level query permissions are checked one field at a time. A page that hides several
        /// fields reads several properties, each only a set lookup once the cache is loaded.
        /// </summary>
        public static bool LIMIT_BTYPE_AREATYPENAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_AREATYPENAME_QUERY); } }
        public static bool LIMIT_BTYPE_ARLIMITTIME_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_ARLIMITTIME_QUERY); } }
        public static bool LIMIT_BTYPE_BANKANDACOUNT_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_BANKANDACOUNT_QUERY); } }
        public static bool LIMIT_BTYPE_BANKNAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_BANKNAME_QUERY); } }
        public static bool LIMIT_BTYPE_BANK_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_BANK_QUERY); } }
        public static bool LIMIT_BTYPE_BUYZEKOU_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_BUYZEKOU_QUERY); } }
        public static bool LIMIT_BTYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_COMMENT_QUERY); } }
        public static bool LIMIT_BTYPE_EMAIL_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_EMAIL_QUERY); } }
        public static bool LIMIT_BTYPE_FAX_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_FAX_QUERY); } }
        public static bool LIMIT_BTYPE_GHS_SHENG { get { return GetValue(OperatorLimit.LIMIT_BTYPE_GHS_SHENG); } }
        public static bool LIMIT_BTYPE_GHS_XIAN { get { return GetValue(OperatorLimit.LIMIT_BTYPE_GHS_XIAN); } }
        public static bool LIMIT_BTYPE_KH_SHENG { get { return GetValue(OperatorLimit.LIMIT_BTYPE_KH_SHENG); } }
        public static bool LIMIT_BTYPE_KH_XIAN { get { return GetValue(OperatorLimit.LIMIT_BTYPE_KH_XIAN); } }
        public static bool LIMIT_BTYPE_LINKEMPLOYEE_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKEMPLOYEE_QUERY); } }
        public static bool LIMIT_BTYPE_LINKMAN1_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKMAN1_QUERY); } }
        public static bool LIMIT_BTYPE_LINKMAN2_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKMAN2_QUERY); } }
        public static bool LIMIT_BTYPE_LINKMOBILE1_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKMOBILE1_QUERY); } }
        public static bool LIMIT_BTYPE_LINKMOBILE2_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKMOBILE2_QUERY); } }
        public static bool LIMIT_BTYPE_LINKTEL1_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKTEL1_QUERY); } }
        public static bool LIMIT_BTYPE_LINKTEL2_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_LINKTEL2_QUERY); } }
        public static bool LIMIT_BTYPE_PAYMENTLTIME_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_PAYMENTLTIME_QUERY); } }
        public static bool LIMIT_BTYPE_POSTCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_POSTCODE_QUERY); } }
        public static bool LIMIT_BTYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_PYCODE_QUERY); } }
        public static bool LIMIT_BTYPE_SALEZEKOU_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_SALEZEKOU_QUERY); } }
        public static bool LIMIT_BTYPE_TAXNUMBER_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_TAXNUMBER_QUERY); } }
        public static bool LIMIT_BTYPE_TEL1_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_TEL1_QUERY); } }
        public static bool LIMIT_BTYPE_TEL2_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_TEL2_QUERY); } }
        public static bool LIMIT_BTYPE_TEL3_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_TEL3_QUERY); } }
        public static bool LIMIT_BTYPE_TELANDADDRESS_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_TELANDADDRESS_QUERY); } }
        public static bool LIMIT_BTYPE_WWW_QUERY { get { return GetValue(OperatorLimit.LIMIT_BTYPE_WWW_QUERY); } }
        public static bool LIMIT_BUYBILLEDIT_SETMSG { get { return GetValue(OperatorLimit.LIMIT_BUYBILLEDIT_SETMSG); } }
        public static bool LIMIT_BUY_ORDER_ALERM { get { return GetValue(OperatorLimit.LIMIT_BUY_ORDER_ALERM); } }
        /// <summary>
        /// Each coupon bill kind has its own delete, pass and type codes; holding one of them says
        /// nothing about the others.
        /// </summary>
        public static bool LIMIT_COUPON_ALLOTBILL_DELETE { get { return GetValue(OperatorLimit.LIMIT_COUPON_ALLOTBILL_DELETE); } }
        public static bool LIMIT_COUPON_ALLOTBILL_VCHPASS { get { return GetValue(OperatorLimit.LIMIT_COUPON_ALLOTBILL_VCHPASS); } }
        public static bool LIMIT_COUPON_ALLOTBILL_VCHTYPE { get { return GetValue(OperatorLimit.LIMIT_COUPON_ALLOTBILL_VCHTYPE); } }
        public static bool LIMIT_COUPON_BACKBILL_DELETE { get { return GetValue(OperatorLimit.LIMIT_COUPON_BACKBILL_DELETE); } }
        public static bool LIMIT_COUPON_INBILL_DELETE { get { return GetValue(OperatorLimit.LIMIT_COUPON_INBILL_DELETE); } }
        public static bool LIMIT_COUPON_INBILL_VCHPASS { get { return GetValue(OperatorLimit.LIMIT_COUPON_INBILL_VCHPASS); } }
        public static bool LIMIT_COUPON_INBILL_VCHTYPE { get { return GetValue(OperatorLimit.LIMIT_COUPON_INBILL_VCHTYPE); } }
        public static bool LIMIT_COUPON_OUTBILL_DELETE { get { return GetValue(OperatorLimit.LIMIT_COUPON_OUTBILL_DELETE); } }
        public static bool LIMIT_COUPON_OUTBILL_VCHPASS { get { return GetValue(OperatorLimit.LIMIT_COUPON_OUTBILL_VCHPASS); } }
        public static bool LIMIT_COUPON_OUTBILL_VCHTYPE { get { return GetValue(OperatorLimit.LIMIT_COUPON_OUTBILL_VCHTYPE); } }
        public static bool LIMIT_COUPON_STYPE_ALLOT_CK_VCHLOAD { get { return GetValue(OperatorLimit.LIMIT_COUPON_STYPE_ALLOT_CK_VCHLOAD); } }
        public static bool LIMIT_COUPON_STYPE_ALLOT_CK_VCHPASS { get { return GetValue(OperatorLimit.LIMIT_COUPON_STYPE_ALLOT_CK_VCHPASS); } }
        public static bool LIMIT_COUPON_STYPE_ALLOT_RK_VCHLOAD { get { return GetValue(OperatorLimit.LIMIT_COUPON_STYPE_ALLOT_RK_VCHLOAD); } }
        public static bool LIMIT_COUPON_STYPE_ALLOT_RK_VCHPASS { get { return GetValue(OperatorLimit.LIMIT_COUPON_STYPE_ALLOT_RK_VCHPASS); } }
        /// <summary>
        /// The buy-price and sale-price defaults are independent codes; nothing here ranks them or
        /// implies one from another.
        /// </summary>
        public static bool LIMIT_DEFAULT_BUYPRICE1 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_BUYPRICE1); } }
        public static bool LIMIT_DEFAULT_BUYPRICE2 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_BUYPRICE2); } }
        public static bool LIMIT_DEFAULT_BUYPRICE3 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_BUYPRICE3); } }
        public static bool LIMIT_DEFAULT_BUYPRICE4 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_BUYPRICE4); } }
        public static bool LIMIT_DEFAULT_BUYPRICE5 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_BUYPRICE5); } }
        public static bool LIMIT_DEFAULT_LOWSALEPRICE { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_LOWSALEPRICE); } }
        public static bool LIMIT_DEFAULT_RETAILPRICE { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_RETAILPRICE); } }
        public static bool LIMIT_DEFAULT_SALEPRICE1 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE1); } }
        /// <summary>
        /// The lines are in text order, so SALEPRICE10 comes before SALEPRICE2; the order has no
        /// effect on any result.
        /// </summary>
        public static bool LIMIT_DEFAULT_SALEPRICE10 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE10); } }
        public static bool LIMIT_DEFAULT_SALEPRICE2 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE2); } }
        public static bool LIMIT_DEFAULT_SALEPRICE3 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE3); } }
        public static bool LIMIT_DEFAULT_SALEPRICE4 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE4); } }
        public static bool LIMIT_DEFAULT_SALEPRICE5 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE5); } }
        public static bool LIMIT_DEFAULT_SALEPRICE6 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE6); } }
        public static bool LIMIT_DEFAULT_SALEPRICE7 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE7); } }
        public static bool LIMIT_DEFAULT_SALEPRICE8 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE8); } }
        public static bool LIMIT_DEFAULT_SALEPRICE9 { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_SALEPRICE9); } }
        public static bool LIMIT_DEFAULT_TOPBUYPRICE { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_TOPBUYPRICE); } }
        public static bool LIMIT_DEFAULT_TOPSALEPRICE { get { return GetValue(OperatorLimit.LIMIT_DEFAULT_TOPSALEPRICE); } }
        public static bool LIMIT_DTYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_DTYPE_COMMENT_QUERY); } }
        public static bool LIMIT_DTYPE_FAX_QUERY { get { return GetValue(OperatorLimit.LIMIT_DTYPE_FAX_QUERY); } }
        public static bool LIMIT_DTYPE_LINKMAN_QUERY { get { return GetValue(OperatorLimit.LIMIT_DTYPE_LINKMAN_QUERY); } }
        public static bool LIMIT_DTYPE_NAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_DTYPE_NAME_QUERY); } }
        public static bool LIMIT_DTYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_DTYPE_PYCODE_QUERY); } }
        public static bool LIMIT_DTYPE_TEL_QUERY { get { return GetValue(OperatorLimit.LIMIT_DTYPE_TEL_QUERY); } }
        public static bool LIMIT_EDVOLUME_QUERY { get { return GetValue(OperatorLimit.LIMIT_EDVOLUME_QUERY); } }
        public static bool LIMIT_EDWEIGHT_QUERY { get { return GetValue(OperatorLimit.LIMIT_EDWEIGHT_QUERY); } }
        public static bool LIMIT_ERP_POS_TRANS_BACK_BILL_LOAD { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_BACK_BILL_LOAD); } }
        public static bool LIMIT_ERP_POS_TRANS_BACK_BILL_PASS { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_BACK_BILL_PASS); } }
        public static bool LIMIT_ERP_POS_TRANS_BACK_BILL_QUERY { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_BACK_BILL_QUERY); } }
        public static bool LIMIT_ERP_POS_TRANS_BILL_IMPORT { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_BILL_IMPORT); } }
        public static bool LIMIT_ERP_POS_TRANS_BILL_LOAD { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_BILL_LOAD); } }
        public static bool LIMIT_ERP_POS_TRANS_BILL_PASS { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_BILL_PASS); } }
        public static bool LIMIT_ERP_POS_TRANS_CHECK_BILL_LOAD { get { return GetValue(OperatorLimit.LIMIT_ERP_POS_TRANS_CHECK_BILL_LOAD); } }
        public static bool LIMIT_ETYPE_ADDRESS_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_ADDRESS_QUERY); } }
        public static bool LIMIT_ETYPE_BIRTHDAY_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_BIRTHDAY_QUERY); } }
        public static bool LIMIT_ETYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_COMMENT_QUERY); } }
        public static bool LIMIT_ETYPE_DEPARTMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_DEPARTMENT_QUERY); } }
        public static bool LIMIT_ETYPE_JOB_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_JOB_QUERY); } }
        public static bool LIMIT_ETYPE_MAIL_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_MAIL_QUERY); } }
        public static bool LIMIT_ETYPE_MINIMUMDISCOUNTFORPURCHASE_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_MINIMUMDISCOUNTFORPURCHASE_QUERY); } }
        public static bool LIMIT_ETYPE_MINIMUMDISCOUNTFORSALES_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_MINIMUMDISCOUNTFORSALES_QUERY); } }
        public static bool LIMIT_ETYPE_MOB_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_MOB_QUERY); } }
        public static bool LIMIT_ETYPE_POSTCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_POSTCODE_QUERY); } }
        public static bool LIMIT_ETYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_PYCODE_QUERY); } }
        public static bool LIMIT_ETYPE_TEAM_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_TEAM_QUERY); } }
        public static bool LIMIT_ETYPE_TEL_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_TEL_QUERY); } }
        public static bool LIMIT_ETYPE_TICENG_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_TICENG_QUERY); } }
        public static bool LIMIT_ETYPE_YOUHUIPRICE_QUERY { get { return GetValue(OperatorLimit.LIMIT_ETYPE_YOUHUIPRICE_QUERY); } }
        /// <summary>
        /// No property stores its result; each read asks GetValue again, so after InvalidateCache
        /// the next read reflects the reloaded set.
        /// </summary>
        public static bool LIMIT_EXPANSION_DENOMINATED_ACCOUNTID { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_ACCOUNTID); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_ACCOUNTNAME { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_ACCOUNTNAME); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_ADDRESS { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_ADDRESS); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_APLIMIT { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_APLIMIT); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_AREA { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_AREA); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_ARLIMIT { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_ARLIMIT); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_BUYDISCOUNT { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_BUYDISCOUNT); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_COMMENT { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_COMMENT); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_EMAIL { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_EMAIL); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_ETYPEID { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_ETYPEID); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_FAX { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_FAX); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_LINK1MOBYPHONE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_LINK1MOBYPHONE); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_LINK1TELPHONE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_LINK1TELPHONE); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_LINK2MOBYPHONE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_LINK2MOBYPHONE); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_LINK2TELPHONE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_LINK2TELPHONE); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_LINKMAN1 { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_LINKMAN1); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_LINKMAN2 { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_LINKMAN2); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_OPENBANK { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_OPENBANK); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_PYCODE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_PYCODE); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_SALEDISCOUNT { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_SALEDISCOUNT); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_TARIFF { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_TARIFF); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_TELEPHPONE1 { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_TELEPHPONE1); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_TELEPHPONE2 { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_TELEPHPONE2); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_TELEPHPONE3 { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_TELEPHPONE3); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_WEBSITE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_WEBSITE); } }
        public static bool LIMIT_EXPANSION_DENOMINATED_ZIPCODE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_DENOMINATED_ZIPCODE); } }
        public static bool LIMIT_EXPANSION_PTYPE_BUYTAXRATE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_PTYPE_BUYTAXRATE); } }
        public static bool LIMIT_EXPANSION_PTYPE_SALETAXRATE { get { return GetValue(OperatorLimit.LIMIT_EXPANSION_PTYPE_SALETAXRATE); } }
        public static bool LIMIT_GOODSSTOCK_DISTRIBUTE { get { return GetValue(OperatorLimit.LIMIT_GOODSSTOCK_DISTRIBUTE); } }
        public static bool LIMIT_GOODSSTOCK_DISTRIBUTE_STYPE { get { return GetValue(OperatorLimit.LIMIT_GOODSSTOCK_DISTRIBUTE_STYPE); } }
        public static bool LIMIT_GOODSVALIDDATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_GOODSVALIDDATE_QUERY); } }
        public static bool LIMIT_GOODS_BASE_ADDNEW { get { return GetValue(OperatorLimit.LIMIT_GOODS_BASE_ADDNEW); } }
        public static bool LIMIT_GOODS_DISTRIBUTING_SEARCH { get { return GetValue(OperatorLimit.LIMIT_GOODS_DISTRIBUTING_SEARCH); } }
        public static bool LIMIT_INCENTIVE_VIEWOTHER_COMMISSIONSCHEME { get { return GetValue(OperatorLimit.LIMIT_INCENTIVE_VIEWOTHER_COMMISSIONSCHEME); } }
        public static bool LIMIT_KTYPE_ADDRESS_QUERY { get { return GetValue(OperatorLimit.LIMIT_KTYPE_ADDRESS_QUERY); } }
        public static bool LIMIT_KTYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_KTYPE_COMMENT_QUERY); } }
        public static bool LIMIT_KTYPE_LINKMAN_QUERY { get { return GetValue(OperatorLimit.LIMIT_KTYPE_LINKMAN_QUERY); } }
        public static bool LIMIT_KTYPE_NAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_KTYPE_NAME_QUERY); } }
        public static bool LIMIT_KTYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_KTYPE_PYCODE_QUERY); } }
        public static bool LIMIT_KTYPE_TEL_QUERY { get { return GetValue(OperatorLimit.LIMIT_KTYPE_TEL_QUERY); } }
        public static bool LIMIT_MODIFYAUDIT_BILL { get { return GetValue(OperatorLimit.LIMIT_MODIFYAUDIT_BILL); } }
        public static bool LIMIT_NAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_NAME_QUERY); } }
        public static bool LIMIT_NEAR_VALIDDATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_NEAR_VALIDDATE_QUERY); } }
        public static bool LIMIT_ONLINE_INFO { get { return GetValue(OperatorLimit.LIMIT_ONLINE_INFO); } }
        public static bool LIMIT_OUTDATE_GATHERING { get { return GetValue(OperatorLimit.LIMIT_OUTDATE_GATHERING); } }
        public static bool LIMIT_OUTDATE_PAYHERING { get { return GetValue(OperatorLimit.LIMIT_OUTDATE_PAYHERING); } }
        public static bool LIMIT_PLUCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PLUCODE_QUERY); } }
        public static bool LIMIT_PTYPE_AREA_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_AREA_QUERY); } }
        public static bool LIMIT_PTYPE_BFULLNAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_BFULLNAME_QUERY); } }
        public static bool LIMIT_PTYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_COMMENT_QUERY); } }
        public static bool LIMIT_PTYPE_ENTRYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_ENTRYCODE_QUERY); } }
        public static bool LIMIT_PTYPE_FCPRICE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_FCPRICE_QUERY); } }
        public static bool LIMIT_PTYPE_FCUNIT_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_FCUNIT_QUERY); } }
        public static bool LIMIT_PTYPE_INTEGRAL_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_INTEGRAL_QUERY); } }
        public static bool LIMIT_PTYPE_LOWSALEPRICE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_LOWSALEPRICE_QUERY); } }
        public static bool LIMIT_PTYPE_MACSALEPRICE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_MACSALEPRICE_QUERY); } }
        public static bool LIMIT_PTYPE_MAXBUYPRICE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_MAXBUYPRICE_QUERY); } }
        public static bool LIMIT_PTYPE_PACKAGEQTY_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PACKAGEQTY_QUERY); } }
        public static bool LIMIT_PTYPE_PREBUYPRICE1_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PREBUYPRICE1_QUERY); } }
        public static bool LIMIT_PTYPE_PREBUYPRICE2_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PREBUYPRICE2_QUERY); } }
        public static bool LIMIT_PTYPE_PREBUYPRICE3_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PREBUYPRICE3_QUERY); } }
        public static bool LIMIT_PTYPE_PREBUYPRICE4_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PREBUYPRICE4_QUERY); } }
        public static bool LIMIT_PTYPE_PREBUYPRICE5_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PREBUYPRICE5_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE10_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE10_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE1_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE1_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE2_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE2_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE3_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE3_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE4_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE4_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE5_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE5_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE6_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE6_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE7_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE7_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE8_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE8_QUERY); } }
        public static bool LIMIT_PTYPE_PRESALEPRICE9_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PRESALEPRICE9_QUERY); } }
        public static bool LIMIT_PTYPE_PROPERTY_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PROPERTY_QUERY); } }
        public static bool LIMIT_PTYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_PYCODE_QUERY); } }
        public static bool LIMIT_PTYPE_RECEIVABLEBALANCE_BILL { get { return GetValue(OperatorLimit.LIMIT_PTYPE_RECEIVABLEBALANCE_BILL); } }
        public static bool LIMIT_PTYPE_RETAILPRICE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_RETAILPRICE_QUERY); } }
        public static bool LIMIT_PTYPE_STANDARD_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_STANDARD_QUERY); } }
        public static bool LIMIT_PTYPE_TAXNUMBER_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_TAXNUMBER_QUERY); } }
        public static bool LIMIT_PTYPE_TAXRATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_TAXRATE_QUERY); } }
        public static bool LIMIT_PTYPE_TYPE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_TYPE_QUERY); } }
        public static bool LIMIT_PTYPE_UNITONE_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_UNITONE_QUERY); } }
        public static bool LIMIT_PTYPE_UNITRATE1_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_UNITRATE1_QUERY); } }
        public static bool LIMIT_PTYPE_UNITTWO_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_UNITTWO_QUERY); } }
        public static bool LIMIT_PTYPE_USEFULLIFEDAY_QUERY { get { return GetValue(OperatorLimit.LIMIT_PTYPE_USEFULLIFEDAY_QUERY); } }
        /// <summary>
        /// A caller that saved the bool from an earlier read keeps that value even after the cache
        /// is invalidated; only a fresh read sees the change.
        /// </summary>
        public static bool LIMIT_QP_EXPORTBILLDETAIL { get { return GetValue(OperatorLimit.LIMIT_QP_EXPORTBILLDETAIL); } }
        public static bool LIMIT_QP_PRICEADJUST { get { return GetValue(OperatorLimit.LIMIT_QP_PRICEADJUST); } }
        public static bool LIMIT_QP_STOCKALERM_DOWN { get { return GetValue(OperatorLimit.LIMIT_QP_STOCKALERM_DOWN); } }
        public static bool LIMIT_QP_STOCKALERM_UP { get { return GetValue(OperatorLimit.LIMIT_QP_STOCKALERM_UP); } }
        public static bool LIMIT_SALEBILLEDIT_SETMSG { get { return GetValue(OperatorLimit.LIMIT_SALEBILLEDIT_SETMSG); } }
        public static bool LIMIT_SALECOST_MOVE { get { return GetValue(OperatorLimit.LIMIT_SALECOST_MOVE); } }
        public static bool LIMIT_SALE_ORDER_ALERM { get { return GetValue(OperatorLimit.LIMIT_SALE_ORDER_ALERM); } }
        public static bool LIMIT_STOCK_MOBILE { get { return GetValue(OperatorLimit.LIMIT_STOCK_MOBILE); } }
        public static bool LIMIT_STOCK_POSTCODE { get { return GetValue(OperatorLimit.LIMIT_STOCK_POSTCODE); } }
        public static bool LIMIT_STOCK_SHENG { get { return GetValue(OperatorLimit.LIMIT_STOCK_SHENG); } }
        public static bool LIMIT_STOCK_SHI { get { return GetValue(OperatorLimit.LIMIT_STOCK_SHI); } }
        public static bool LIMIT_STOCK_XIAN { get { return GetValue(OperatorLimit.LIMIT_STOCK_XIAN); } }
        public static bool LIMIT_STOCK_ZW { get { return GetValue(OperatorLimit.LIMIT_STOCK_ZW); } }
        public static bool LIMIT_STYPE_BTYPE1FULL_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_BTYPE1FULL_QUERY); } }
        public static bool LIMIT_STYPE_BTYPE2FULL_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_BTYPE2FULL_QUERY); } }
        public static bool LIMIT_STYPE_BZ_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_BZ_QUERY); } }
        public static bool LIMIT_STYPE_JM_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_JM_QUERY); } }
        public static bool LIMIT_STYPE_LINKMAN_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_LINKMAN_QUERY); } }
        public static bool LIMIT_STYPE_PRICETUYPEFULL_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_PRICETUYPEFULL_QUERY); } }
        public static bool LIMIT_STYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_PYCODE_QUERY); } }
        public static bool LIMIT_STYPE_TEL_QUERY { get { return GetValue(OperatorLimit.LIMIT_STYPE_TEL_QUERY); } }
        public static bool LIMIT_USERCONFIG_OPERATOR_LIMIT_COPY { get { return GetValue(OperatorLimit.LIMIT_USERCONFIG_OPERATOR_LIMIT_COPY); } }
        public static bool LIMIT_USERCONFIG_OPERATOR_PRINTRECORD { get { return GetValue(OperatorLimit.LIMIT_USERCONFIG_OPERATOR_PRINTRECORD); } }
        public static bool LIMIT_VIP_JFCL_BILL { get { return GetValue(OperatorLimit.LIMIT_VIP_JFCL_BILL); } }
        public static bool LIMIT_VIP_JFTOSTORED_BILL_PASS { get { return GetValue(OperatorLimit.LIMIT_VIP_JFTOSTORED_BILL_PASS); } }
        public static bool LIMIT_VIP_SCORE_CLEARING { get { return GetValue(OperatorLimit.LIMIT_VIP_SCORE_CLEARING); } }
        public static bool LIMIT_WCITYPE_CARDNUMBER_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_CARDNUMBER_QUERY); } }
        public static bool LIMIT_WCITYPE_CFULLNAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_CFULLNAME_QUERY); } }
        public static bool LIMIT_WCITYPE_COLOR_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_COLOR_QUERY); } }
        public static bool LIMIT_WCITYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_COMMENT_QUERY); } }
        public static bool LIMIT_WCITYPE_DRIVERMOBILEPHONE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_DRIVERMOBILEPHONE_QUERY); } }
        public static bool LIMIT_WCITYPE_DRIVER_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_DRIVER_QUERY); } }
        public static bool LIMIT_WCITYPE_ENGINENUMBER_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_ENGINENUMBER_QUERY); } }
        public static bool LIMIT_WCITYPE_FISTMAINTAINDATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_FISTMAINTAINDATE_QUERY); } }
        public static bool LIMIT_WCITYPE_FISTMAINTAINMILEAGE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_FISTMAINTAINMILEAGE_QUERY); } }
        public static bool LIMIT_WCITYPE_FORCEMAINTAINDATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_FORCEMAINTAINDATE_QUERY); } }
        public static bool LIMIT_WCITYPE_FORCEMAINTAINMILEAGE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_FORCEMAINTAINMILEAGE_QUERY); } }
        public static bool LIMIT_WCITYPE_FRAMENUMBER_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_FRAMENUMBER_QUERY); } }
        public static bool LIMIT_WCITYPE_LEAVEFACTORYDATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_LEAVEFACTORYDATE_QUERY); } }
        public static bool LIMIT_WCITYPE_LEAVEFACTORYNUM_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_LEAVEFACTORYNUM_QUERY); } }
        public static bool LIMIT_WCITYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_PYCODE_QUERY); } }
        public static bool LIMIT_WCITYPE_RECORDDATE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_RECORDDATE_QUERY); } }
        public static bool LIMIT_WCITYPE_TRANSMISSIONNUMBER_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_TRANSMISSIONNUMBER_QUERY); } }
        public static bool LIMIT_WCITYPE_VIN_QUERY { get { return GetValue(OperatorLimit.LIMIT_WCITYPE_VIN_QUERY); } }
        public static bool LIMIT_WITYPE_AFULLNAME_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_AFULLNAME_QUERY); } }
        public static bool LIMIT_WITYPE_CHARGEMODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_CHARGEMODE_QUERY); } }
        public static bool LIMIT_WITYPE_COMMENT_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_COMMENT_QUERY); } }
        public static bool LIMIT_WITYPE_ITEAMTYPE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_ITEAMTYPE_QUERY); } }
        public static bool LIMIT_WITYPE_MAINTAINDAYS_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_MAINTAINDAYS_QUERY); } }
        public static bool LIMIT_WITYPE_MAINTAINMILEAGE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_MAINTAINMILEAGE_QUERY); } }
        public static bool LIMIT_WITYPE_PYCODE_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_PYCODE_QUERY); } }
        public static bool LIMIT_WITYPE_USERDEFINE1_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_USERDEFINE1_QUERY); } }
        public static bool LIMIT_WITYPE_USERDEFINE2_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_USERDEFINE2_QUERY); } }
        public static bool LIMIT_WITYPE_USERDEFINE3_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_USERDEFINE3_QUERY); } }
        public static bool LIMIT_WITYPE_USERDEFINE4_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_USERDEFINE4_QUERY); } }
        /// <summary>
        /// When the code is not in the set, this returns false rather than throwing, as every
        /// property does, including when the procedure returned no rows.
        /// </summary>
        public static bool LIMIT_WITYPE_USERDEFINE5_QUERY { get { return GetValue(OperatorLimit.LIMIT_WITYPE_USERDEFINE5_QUERY); } }
        #endregion

        /// <summary>权限改动后清空会话中缓存的权限</summary>
        public static void InvalidateCache()
        {
            // This removes the set from the current request's session only. Other sessions,
            // including other sessions of the same operator, keep their cached sets until they are
            // cleared or end.
            HttpContext.Current.Session.Remove(SessionKey);
        }

        /// <summary>操作员是否有该权限</summary>
        private static bool GetValue(string limit)
        {
            // The as cast gives null both when nothing is stored and when the slot holds some
            // other type; either case leads to a reload.
            HashSet<string> limits = HttpContext.Current.Session[SessionKey] as HashSet<string>;
            if (limits == null)
            {
                // Ignore-case comparison makes "ab" match "AB". Trimming is applied only to the
                // stored codes, so a requested code with trailing spaces would not match.
                limits = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                // The using block disposes the helper even if the procedure throws. In that case
                // nothing is stored, so the next check tries again.
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    // The operator id is read once, at load time. The cached set keeps answering
                    // for that id for the rest of the session unless InvalidateCache removes it.
                    dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                    // Only the first column of each row is used. Duplicate codes collapse into one
                    // entry in the set, and a DBNull cell becomes an empty-string entry.
                    foreach (DataRow row in dbHelper.ExecuteProcedure("Gp_GetOperatorLimit").Rows)
                        limits.Add(row[0].ToString().Trim());
                }
                // The set is stored only after the full read, so a failed load never leaves a
                // partial set. An empty result is still stored, and from then on every property
                // returns false without another query.
                HttpContext.Current.Session[SessionKey] = limits;
            }
            // The membership test is the whole answer, with no hierarchy or wildcard; only the
            // exact code, ignoring case, counts.
            return limits.Contains(limit);
        }
    }
}
