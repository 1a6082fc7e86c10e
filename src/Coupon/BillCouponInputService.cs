/*
 * Looks up one coupon code for bill entry and, for coupons whose computed isUse is 0, attaches the
 * products the coupon applies to. GetCouponCodeInfo first reads the code with its type data,
 * matching store and isUse flag. It then picks a second query by coupon type and stores the rows
 * under "ptypeinfo". For types other than 1 and 2, it first checks the current user's product
 * scope and sets "error" instead when that check fails.
 */
using System;
using System.Linq;
using System.Data;

using Carpa.Web.Ajax;
using Carpa.Web.Script;

using CarpaServer.Utils;
using CarpaServer.Utils.Popedom;

namespace CarpaServer.Coupon
{
	/// <summary>
	/// 开券录入和实开券录入服务
	/// </summary>
	public class BillCouponInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            
        }

        /// <summary>
        /// 获取优惠券属性
        /// </summary>
        /// <param name="couponcode">优惠券编码</param>
        [WebMethod]
        public IHashObject GetCouponCodeInfo(String couponcode, String stypeid,String ptypeids)
        {
            IHashObject obj;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                //1 可以直接使用 -1不可以使用的券 0直接不能使用的券
                dbHelper.AddParameter("@stypeid", stypeid ?? String.Empty);
                dbHelper.AddParameter("@couponcode", couponcode ?? String.Empty);
                // The store join keeps a row when the store scope is '00000' or is a prefix of
                // @stypeid: scope '00001' matches '0000100002'. Stypeid is '' when no scope
                // matches. Invalid is the number of days from today to InvalidDate. isUse maps
                // State 1 to -1, State 6 to -6, States 2, 4 and 5 to 0, and any other state to 1.
                obj = dbHelper.SelectFirstRow(@"
SELECT c.CouponCode,c.CouponId,t.FullName AS couponname,t.CouponType,t.Discount,t.CouponValue,t.MinMoney,t.MoneyType,t.IsPromotion,t.IsVipPoint,DATEDIFF(DAY,GETDATE(),c.InvalidDate) AS Invalid,c.OutPrice,ISNULL(s.StypeId,'') as Stypeid 
,CASE t.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' ELSE '兑换券' END AS coupontypename,CASE WHEN c.[State]=1 THEN -1 WHEN c.[State] = 6 THEN -6 WHEN c.[State] IN(2,4,5) THEN 0 ELSE 1 END AS isUse,t.IsPromotion,t.IsVipPoint 
FROM dbo.Coupon_CodeInfo c 
INNER JOIN dbo.Coupon_TypeInfo t ON t.CouponId = c.CouponId
LEFT JOIN dbo.Coupon_ApplyStype s ON s.CouponId = t.CouponId AND (s.StypeId = '00000' OR s.StypeId = LEFT(@stypeid,LEN(s.StypeId)))
--LEFT JOIN dbo.Coupon_BillUsed bu ON bu.CouponCode = c.CouponCode AND bu.BillType IN(305,11,12)
--LEFT JOIN dbo.BillIndex b ON b.BillnumberId = bu.BillnumberId AND b.BillType = bu.BillType AND b.RedWord = 0
WHERE c.CouponCode = @couponcode ");
                // An unknown code yields an empty object, which the Count check below returns to
                // the caller unchanged.
                if (obj == null)
                {
                    obj = new HashObject();
                }
                // Product details are loaded only when isuse is 0; a code with any other isuse
                // value is returned with its header fields alone.
                if (obj.Count > 0 && obj.GetValue<Int32>("isuse", 0) == 0)
                {
                    Int32 coupontype = obj.GetValue<Int32>("coupontype", 0);
                    String sql = String.Empty;
                    if (coupontype == 1)
                    {
                        dbHelper.AddParameter("@ptypeids", ptypeids ?? String.Empty);
                        // Type 1 splits the comma list in ptypeids and keeps each id that starts
                        // with an applicable PtypeId, or every id when the coupon applies to
                        // '00000'. For example, scope '0001' matches id '000100003'.
                        sql = String.Format(@"SELECT DISTINCT CouponId,f.a AS ptypeid FROM dbo.Coupon_ApplyPtype ap INNER JOIN dbo.f_split(@ptypeids,',') f ON LEFT(f.a,LEN(ap.PtypeId)) = ap.PtypeId  OR ap.PtypeId = '00000' WHERE CouponId = {0}", obj.GetValue<Int32>("couponid",0));
                        obj["ptypeinfo"] = dbHelper.Select(sql);
                    }
                    else
                        if (coupontype == 2)
                    {
                        // Type 2 returns all of the coupon's applicable product rows without
                        // checking them against ptypeids.
                        sql = String.Format(@"SELECT CouponId,PtypeId FROM dbo.Coupon_ApplyPtype WHERE CouponId = {0}", obj.GetValue<Int32>("couponid", 0));
                        obj["ptypeinfo"] = dbHelper.Select(sql);
                    }
                    else
                    {
                        // The check returns 1 only when the user's MangerPTypeID is not '00000'
                        // and at least one of the coupon's products, other than '00000', is
                        // missing from F_LineP for that user.
                        sql = String.Format(@"IF EXISTS(SELECT MangerPTypeID FROM dbo.loginuser WHERE etypeid = '{0}' AND MangerPTypeID <> '00000') AND EXISTS(SELECT p.PtypeId,f.TypeId FROM dbo.Coupon_ApplyPtype p LEFT JOIN dbo.F_LineP('{0}') f ON f.TypeId = p.PtypeId WHERE f.TypeId IS NULL AND p.PtypeId <> '00000' AND p.CouponId = '{1}') 
	SELECT 1 AS error
ELSE
	SELECT 0 AS error", UserInfo.UserID, obj.GetValue<Int32>("couponid", 0));
                        IHashObject error = dbHelper.SelectFirstRow(sql);
                        if (error.GetValue<Int32>("error", 0) == 0)
                        {
                            dbHelper.AddParameter("@couponcode2", obj.GetValue<String>("couponcode", ""));
                            dbHelper.AddParameter("@stypeid2", stypeid ?? String.Empty);
                            // Each applicable product becomes an entry line. Price and total are
                            // copied into NPrice and NTotal, discount is 1, the tax rate comes
                            // from SaleDefaultRate and tax amounts are 0. Sale unit names, unit
                            // rates and reference prices for the given store are added, and rows
                            // are ordered by UserCode.
                            sql = String.Format(@"SELECT @couponcode2 as CouponCode,PtypeId,pp.FullName,pp.UserCode,p.Qty,p.Price,p.Price AS NPrice,p.Total,p.Total AS NTotal,pp.[Standard],pp.[Type],fu.* ,'兑换券' as pricesource,1 as discount,pp.SaleDefaultRate as  tax ,0 as  ntaxmoney,0 as taxmoney,pp.lanvatotypeid,bc.FullName AS lanvatofullname,pp.customitemid,pp.customitemfrom,pp.customitemname,pp.customitemrefid,pp.IfUseGoodsNum,pp.IsService,pp.IfSerial,pp.unitstype,
		(select TOP 1 fullname from PType_Units where UnitsId=(select SaleUnitID1 from PType_AuxiliaryUnits_Ext where PTypeID=p.ptypeid)) as auxfullname1,
        (select TOP 1 fullname from PType_Units where UnitsId=(select SaleUnitID2 from PType_AuxiliaryUnits_Ext where PTypeID=p.ptypeid)) as auxfullname2,
        (select TOP 1 fullname from PType_Units where UnitsId=(select SaleUnitID3 from PType_AuxiliaryUnits_Ext where PTypeID=p.ptypeid)) as auxfullname3,
        (select TOP 1 SaleUnitRate1 from PType_AuxiliaryUnits_Ext where PTypeID=p.ptypeid) as auxrate1,
		(select TOP 1 SaleUnitRate2 from PType_AuxiliaryUnits_Ext where PTypeID=p.ptypeid) as auxrate2,
       (select TOP 1 SaleUnitRate3 from PType_AuxiliaryUnits_Ext where PTypeID=p.ptypeid) as auxrate3,
	    (select TOP 1 ISNULL(ReferPrice,0) from PType_StypePrice where PTypeID=p.ptypeid  and STYPEID=@stypeid2 AND unitid= fu.unitid) AS SReferPrice,
	 	(select TOP 1 ISNULL(ReferPrice,0) from PType_Price where PTypeID=p.ptypeid  AND unitid= fu.unitid )  AS PReferPrice,  
		(select TOP 1 RecPrice from ptype where typeid=p.ptypeid) as ptyperecprice,
        (SELECT PriceType FROM SType WHERE TypeId=@stypeid2) as PriceType,
        dbo.F_GetAllEntrycode(PtypeId,fu.SaleUnitId,2) as salemunitcode
FROM dbo.Coupon_ApplyPtype p
INNER JOIN ptype pp ON pp.Typeid = p.PtypeId
left join dbo.F_GetPtypeUnitInfo() fu ON fu.typeid = p.ptypeid
LEFT JOIN dbo.lanvato_Commodity bc ON bc.TypeId = pp.lanvatotypeid
WHERE p.CouponId = {0}
ORDER BY pp.UserCode", obj.GetValue<Int32>("couponid", 0));
                            obj["ptypeinfo"] = dbHelper.Select(sql);
                        }
                        else
                        {
                            // On this path ptypeinfo is not set, so the caller receives the coupon
                            // row with error set to 1.
                            obj["error"] = 1;
                        }
                    }
                }
            }
            return obj;
        }
    }
}
