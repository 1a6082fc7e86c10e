/*
 * Helpers that fill a bill from its auto-saved draft tables, keyed by billguid: coupons used,
 * multi-account payments and per-brand settlement rows. They also load member card details into
 * the bill and delete a draft through a stored procedure. The coupon and member helpers write into
 * a bill hash passed in by the caller and use the caller's DbHelper. The other helpers each open
 * and dispose their own DbHelper.
 */
using System;
using System.Linq;
using System.Text;
using Carpa.Web.Script;

namespace CarpaServer.AutoSaveDraftBill
{
    public static class AutoSaveBillDraftUtils 
    {
        #region  优惠券相关
        /// <summary>
        /// 销售开单使用优惠券
        /// ptypeid,商品goodid
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="billType">单据类型</param>
        /// <param name="billguid">单据唯一编号</param>
        /// <param name="bill"></param>
        public static void GetBillCouponCodeInfo(DbHelper dbHelper, int billType, string billguid, IHashObject bill)
        {
            // With no draft guid there is nothing to look up, and the bill is left untouched.
            if (String.IsNullOrEmpty(billguid)) return;
            string sql = string.Empty;
            sql = @"
                            SELECT cbu.couponcode,cti.discount,cti.coupontype,cti.CouponValue,
                                CASE cti.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' WHEN 3 THEN '兑换券' ELSE '' END AS coupontypename
                            FROM dbo.Coupon_BillUsedAutoDraft cbu
                            LEFT JOIN dbo.Coupon_CodeInfo cci ON cbu.CouponCode=cci.CouponCode
                            INNER JOIN dbo.Coupon_TypeInfo cti ON cci.CouponId = cti.CouponId
                            WHERE cbu.BillType=@billType AND cbu.billguid=@billguid AND cbu.CouponCode IS NOT NULL";
            dbHelper.AddParameter("@billType", billType);
            dbHelper.AddParameter("@billguid", billguid);

            Carpa.Web.Script.IHashObjectList disList = dbHelper.Select(sql);
            if (disList.Count > 0)
            {
                // Existing coupon note and coupon code text on the bill are kept, and new coupons
                // are appended after them.
                string couponnote = bill.GetValue<string>("couponnote", string.Empty).TrimEnd();
                string couponinfo = bill.GetValue<string>("couponinfo", string.Empty).TrimEnd();
                foreach (Carpa.Web.Script.IHashObject dis in disList)
                {
                    if (String.IsNullOrEmpty(couponnote))
                    {
                        // The first coupon starts the note with "优惠券：", and later ones are joined
                        // with "；". Only the latest placeholder set is filled each pass. For
                        // example, a voucher A followed by a 0.9 discount coupon B gives
                        // "优惠券：代金券(A) ；折扣券(B) 折扣：0.9", with the discount formatted by DigitConfig.
                        couponnote = "优惠券：{0}({1}) {2}";
                    }
                    else
                    {
                        couponnote += "；{0}({1}) {2}";
                    }
                    couponnote = string.Format(couponnote, dis["coupontypename"], dis["couponcode"], dis.GetValue<int>("coupontype") == 2 ? "折扣：" + DigitConfig.FormaDigit(dis.GetValue<decimal>("discount"), DigitType.Discount) : "");
                    if (string.IsNullOrEmpty(couponinfo))
                    {
                        // couponinfo is a comma-wrapped list of codes, so A then B gives ",A,B,".
                        // Each code sits between commas.
                        couponinfo = "," + dis.GetValue<string>("couponcode") + ",";
                    }
                    else
                    {
                        couponinfo = couponinfo + dis.GetValue<string>("couponcode") + ",";
                    }

                }
                // Set to 1 if any applied coupon is an exchange coupon (type 3).
                bill["useexchangecoupon"] = disList.Where(item => item.GetValue<int>("coupontype") == 3).Count() > 0 ? 1 : 0;
                bill["couponinfo"] = couponinfo;
                bill["couponnote"] = couponnote;
                // Only voucher coupons (type 1) count toward the cash total. Their CouponValue
                // amounts are summed.
                bill["couponcashtotal00"] = disList.Where(item => item.GetValue<int>("coupontype") == 1).Sum(item => item.GetValue<decimal>("couponvalue"));

            }
            else  return;

            // Per-product discount data is loaded only for bill types 11, 12 and 305. Other types
            // stop after the summary fields.
            if (AppUtils.ListContains("11,12,305", billType.ToString()))
            {
                // Returns, for each product, the lowest discount among the discount coupons (type
                // 2) used on the draft, split by IsPromotion and IsVipPoint.
                sql = @"
                    SELECT cap.ptypeid,MIN(cti.Discount) AS discount,cti.IsPromotion,cti.IsVipPoint
                    FROM dbo.Coupon_BillUsedAutoDraft cbu
                    LEFT JOIN dbo.Coupon_CodeInfo cci ON cbu.CouponCode=cci.CouponCode
                    INNER JOIN dbo.Coupon_TypeInfo cti ON cci.CouponId = cti.CouponId
                    LEFT JOIN dbo.Coupon_ApplyPtype cap ON cti.CouponId = cap.CouponId
                    WHERE cbu.BillType=@billType AND cbu.billguid=@billguid AND cbu.CouponCode IS NOT NULL AND cti.CouponType=2
                    GROUP BY cap.PtypeId,cti.IsPromotion,cti.IsVipPoint";
            }
            else return;
            dbHelper.AddParameter("@billType", billType);
            dbHelper.AddParameter("@billguid", billguid);
            disList = dbHelper.Select(sql);
            if (disList.Count > 0)
            {
                IHashObject coupondiscountptype = new HashObject();
                foreach (Carpa.Web.Script.IHashObject dis in disList)
                {
                    // Rows are keyed by ptypeid. If one product appears in several
                    // IsPromotion/IsVipPoint groups, the last row read replaces the earlier ones.
                    coupondiscountptype[dis.GetValue<string>("ptypeid")] = dis;
                }
                bill["coupondiscountptype"] = coupondiscountptype;
            }
        }
        #endregion

        #region  会员相关函数
        /// <summary>
        /// Looks up the member card and copies its code, discount type, card type and points into
        /// the bill, then builds a readable card note. If no card row is found, the bill is left
        /// unchanged.
        /// </summary>
        public static void LoadVipData(Carpa.Web.Script.DbHelper dbHelper,  int VipCardId, ref Carpa.Web.Script.IHashObject bill)
        {
            // nVipCardSignStype is joined on the bill's stypeid, so stypeczyemoney is the card's
            // balance at that store, or 0 when there is none.
            string sql = " SELECT a.*,isnull(nvs.czyemoney,0) as stypeczyemoney,(a.BeginCent+a.totalCent) as endCent,d.FullName as bfullname,b.DiscountType,b.TypeName \r\n                            From    nVipCardSign a \r\n                            LEFT JOIN dbo.nVipCardSignStype nvs ON nvs.VipCardID = a.VipCardID AND nvs.StypeId = @billstypeid  \r\n                            LEFT JOIN nVipCardSet b On a.VipCardTypeId = b.VipCardTypeId \r\n                            LEFT JOIN btype d on d.typeid=a.BTypeID \r\n                            Where a.VipCardId = @vipcardid";
            dbHelper.AddParameter("vipcardid", VipCardId);
            dbHelper.AddParameter("billstypeid", bill.GetValue<string>("stypeid", ""));
            IHashObjectList vipList = dbHelper.Select(sql);
            if (vipList.Count == 0) return;
            //功能支持门店储值和单据储值，通过参数控制，参数为0时，支持门店储值,参数为1时，支持单据储值
            if (!UserConfig.vipBillStoredByStypeId)
            {
                // When balances are not kept per store, the card's overall balance replaces the
                // store balance, both on the bill and in the row used for the note.
                bill["stypeczyemoney"] = vipList[0]["czyemoney"];//门店余额，单据储值为0
                vipList[0]["stypeczyemoney"] = vipList[0]["czyemoney"];//门店余额
            }
            bill["vipcardno"] = vipList[0]["vipcardcode"];
            bill["vipcardkl"] = vipList[0]["discounttype"];
            bill["vipcardtypeid"] = vipList[0]["vipcardtypeid"];
            // Available points are totalcent plus begincent, the same sum the query returns as
            // endCent.
            bill["totalcent"] = vipList[0].GetValue<decimal>("totalcent") + vipList[0].GetValue<decimal>("begincent");
            //返回会员最小积分
            sql = "select value from userconfig where configname='MinCanUseCent'";
            IHashObjectList userConfig = dbHelper.Select(sql);
            if (userConfig.Count > 0)
            {
                // On the bill, begincent holds the MinCanUseCent setting rather than the card's
                // opening points, and is 0 if that setting is missing.
                bill["begincent"] = userConfig[0].GetValue<decimal>("value");
            }
            else
            {
                bill["begincent"] = 0;
            }

            string kl = string.Empty;
            // Any discount type outside 0 to 10 leaves the discount text empty.
            switch (Convert.ToInt64(vipList[0]["discounttype"]))
            {
                case 0: kl = "无优惠"; break;
                case 1: kl = "预设折扣1"; break;
                case 2: kl = "预设折扣2"; break;
                case 3: kl = "预设折扣3"; break;
                case 4: kl = "预设折扣4"; break;
                case 5: kl = "会员价1"; break;
                case 6: kl = "会员价2"; break;
                case 7: kl = "会员价3"; break;
                case 8: kl = "会员价4"; break;
                case 9: kl = "会员价5"; break;
                case 10: kl = "卡类型折扣"; break;
            }
            if (Convert.ToString(vipList[0]["iscz"]) == "1")
            {
                // Stored-value cards also show the balance, formatted with the total's digit
                // count. For example, with 2 digits, 1234.5 becomes "1,234.50". Points go through
                // Convert.ToInt32, which rounds halves to even, so 12.5 becomes 12.
                bill["vipcardnote"] = string.Format("会员卡号:{0}，结算单位：{1}，持卡人：{2}，商品折扣：{3}，储值余额：{4}，积分余额：{5}，卡类型：{6}",
                    bill["vipcardno"], vipList[0]["bfullname"], vipList[0]["bname"], kl, Convert.ToDecimal(vipList[0]["stypeczyemoney"]).ToString("N" + DigitConfig.GetRountDigit(DigitType.Total)), Convert.ToInt32(vipList[0]["endcent"]), vipList[0]["typename"]);
            }
            else
            {
                bill["vipcardnote"] = string.Format("会员卡号:{0}，结算单位：{1}，持卡人：{2}，商品折扣：{3}，积分余额：{4}，卡类型：{5}",
                    bill["vipcardno"], vipList[0]["bfullname"], vipList[0]["bname"], kl, Convert.ToInt32(vipList[0]["endcent"]), vipList[0]["typename"]);
            }
        }
        #endregion

        #region  开单详情草稿删除
        /// <summary>
        /// Deletes a draft by passing billguid to the Gp_DelBillIndexAutoDraft procedure. The
        /// helper is disposed when the call ends.
        /// </summary>
        public static void delSaveAutoDraft(string billguid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billguid", billguid);
                int resultValue = dbHelper.ExecuteNonQueryProcedure("Gp_DelBillIndexAutoDraft");
            }
        }
        #endregion

        #region  多账户收款（付款）相关
        /// <summary>
        /// 获取多账户信息
        /// </summary>
        /// <param name="billguid">单据草稿唯一编号</param>
        /// <returns>返回多账户信息集合</returns>
        public static IHashObjectList GetMultAtypeAutoBill(string billguid)
        {
            // An empty guid returns an empty list without touching the database.
            if (String.IsNullOrEmpty(billguid))
            {
                return new HashObjectList();
            }
            StringBuilder strSql = new StringBuilder();
            // The inner join to BillIndexAutoDraft keeps only account rows whose draft header
            // exists with the same bill type. The VipCardCode column comes from the card for
            // account 34, from CouponCode for account code 2191, and is null otherwise.
            strSql.AppendFormat(@"
            SELECT  B.BillNumberId,
                    B.ID,
                    B.ATypeID,
                    B.Total,
                    B.Comment,
                    B.BillType,
                    B.TradeNo,
                    B.VipCardID,
                    B.PayType,
                    B.yhType,
                    B.CouponCode,
                    B.VipTotal,
                    B.NTotalMoney,
                    B.ATypeID NId,
                    A.FullName AFullName,
                    A.UserCode,
                    CASE WHEN B.ATypeID=34 THEN (SELECT VipCardCode FROM nVipCardSign WHERE VipCardID=B.VipCardID)
                        WHEN A.UserCode='2191' THEN B.CouponCode ELSE null END VipCardCode,
                    CASE WHEN a.usercode='2191' THEN b.VipTotal ELSE null END AS viptotal
            FROM    BillMulAccountAutoDraft B
            INNER JOIN Ac_Items A ON A.nId=B.ATypeID
            INNER JOIN {0} BI ON BI.BillGuid=B.BillGuid AND BI.billtype=B.BillType 
            WHERE   B.BillGuid=@billguid", "BillIndexAutoDraft ");

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billguid", billguid);
                IHashObjectList tmpList = dbHelper.Select(strSql.ToString());
                if (tmpList.Count > 0) return tmpList;
                else return new Carpa.Web.Script.HashObjectList();
            }
        }
        #endregion

        #region  品牌结算相关
        /// <summary>
        /// 获取多品牌结汇信息
        /// </summary>
        /// <param name="billguid">单据草稿唯一编号</param>
        /// <param name="billType">单据类型</param>
        /// <returns>多品牌结算信息</returns>
        public static IHashObjectList GetMultBrandAutoBill(string billguid, string billType)
        {
            // Unlike the account lookup, this runs the query even for an empty billguid.
            StringBuilder strSql = new StringBuilder();
            string Fields = @"SELECT B.STypeID,
	                                            B.BTypeID,
	                                            B.LanvatoTypeID,
	                                            bc.FullName AS LanvatoFullName,
	                                            {0} YSTotal,--预收金额
	                                            {1} NYSTotal,--原币预收金额
	                                            {2} ARTotal,--应收金额
	                                            {3} NARTotal,--原币应收金额
	                                            {4} Total,--品牌余额
	                                            {5} NTotal,--原币品牌余额
	                                            B.BillNumberId,
	                                            B.BillType,
	                                            B.Cid,
	                                            B.Rate,
	                                            B.TaxTotal,
	                                            B.NTaxTotal,
	                                            B.PreferenceMoney,
	                                            B.NPreferenceMoney,
	                                            B.TotalInMoney,
	                                            B.NTotalInMoney,
	                                            B.TheOrderARTotal,
	                                            B.NTheOrderARTotal,
	                                            B.isIni,
	                                            B.YSTotalInMoney,
	                                            B.NYSTotalInMoney
                                        FROM dbo.BillMulBrandAutoDraft B
                                        INNER JOIN SType_UserConfig S ON S.StypeId=B.StypeID
                                        LEFT JOIN dbo.lanvato_Commodity bc ON B.LanvatoTypeID=bc.typeid
                                        LEFT JOIN Lanvato_ArApTotal T ON T.LanvatoTypeID=B.LanvatoTypeID AND T.StypeID=B.STypeID AND T.BtypeID=B.BTypeID AND T.CId=B.Cid
                                        WHERE   B.billguid=@billguid 
	                                            AND B.BillType=@BillType";
            // The store's S.Value picks the balance columns: 1 uses the plain columns, and any
            // other value uses the "00" columns. Missing Lanvato_ArApTotal rows count as 0. For
            // example, with S.Value 1, ARTotal 500 and YSTotal 200 give a brand balance of 300.
            strSql.AppendFormat(Fields, "CASE WHEN S.Value=1 THEN ISNULL(T.YSTotal,0) ELSE ISNULL(T.YSTotal00,0) END",
                                        "CASE WHEN S.Value=1 THEN ISNULL(T.NYSTotal,0) ELSE ISNULL(T.NYSTotal00,0) END",
                                        "CASE WHEN S.Value=1 THEN ISNULL(T.ARTotal,0) ELSE ISNULL(T.ARTotal00,0) END",
                                        "CASE WHEN S.Value=1 THEN ISNULL(T.NARTotal,0) ELSE ISNULL(T.NARTotal00,0) END",
                                        "CASE WHEN S.Value=1 THEN ISNULL(T.ARTotal,0)-ISNULL(T.YSTotal,0) ELSE ISNULL(T.ARTotal00,0)-ISNULL(T.YSTotal00,0) END",
                                        "CASE WHEN S.Value=1 THEN ISNULL(T.NARTotal,0)-ISNULL(T.NYSTotal,0) ELSE ISNULL(T.NARTotal00,0)-ISNULL(T.NYSTotal00,0) END");
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billguid", billguid);
                dbHelper.AddParameter("@BillType", billType);
                IHashObjectList result = dbHelper.Select(strSql.ToString());

                // Both a null and an empty result come back as a new empty list.
                if (result != null && result.Count > 0) return result;
                return new HashObjectList();
            }
        }
        #endregion
    }
}
