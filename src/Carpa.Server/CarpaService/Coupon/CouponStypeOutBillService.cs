/*
 * Backs the coupon out-stock bill page for bill type 429. Initialize publishes load/save
 * permission codes, per-field visibility flags and the hidden header list into the page context.
 * SaveBill hands the bill to a PassVchCoupon object, built with PassVchCoupon_StypeOutBill as the
 * type argument, and then attaches a fresh bill from NewBill. LoadBill reads one bill back as a
 * header row with display names, plus its detail rows under "details".
 */
using System;
using System.Data;
using System.Linq;
using PelneLor.DataCenter;
using PelneLor.DataReporter.DesEngine;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Script.Serialization;
using Carpa.XiWa.Script;
using CarpaServer.Base;
using CarpaServer.Component;
using CarpaServer.Utils;
using CarpaServer.Vch;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.Common;
using CarpaServer.Vch.NewVch;
using PelneLor.CarpaServerLib.Transaction;
using CarpaServer.Service;



namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券出库单
    /// </summary>
    [NeedLogin]
    public class CouponStypeOutBillService : CouponBillService
    {

        public override void Initialize()
        {
            base.Initialize();
            // Permission codes for loading an audited bill and for passing a save are handed to
            // the page as values.
            Context["LoadAuditBill"] = Limit.LIMIT_COUPON_STYPE_ALLOT_CK_VCHLOAD;
            Context["VaildataSave"] = Limit.LIMIT_COUPON_STYPE_ALLOT_CK_VCHPASS;
            //单据权限控制
            OperatorBillAuthority authority = new OperatorBillAuthority(UserInfo.UserID, Convert.ToString(429));
            // Each flag asks the bill-429 authority whether the operator may see that detail
            // field. Several names (couponvalue, discount, qty, price, costtotal, invalidtypename,
            // base) match the column aliases LoadBill returns.
            Context["couponvalueVisible"] = authority.CanShow("couponvalue");
            Context["discountVisible"] = authority.CanShow("discount");
            Context["qtyVisible"] = authority.CanShow("qty");
            Context["priceVisible"] = authority.CanShow("price");
            Context["costtotalVisible"] = authority.CanShow("costtotal");
            Context["outdatetimeVisible"] = authority.CanShow("outdatetime");
            Context["invalidtypenameVisible"] = authority.CanShow("invalidtypename");
            Context["indatetimeVisible"] = authority.CanShow("indatetime");
            Context["invaliddateVisible"] = authority.CanShow("invaliddate");
            Context["baseVisible"] = authority.CanShow("base");
            // 单据表头控制
            Context["headhiddenlist"] = this.GetBillHeadHiddenList(Convert.ToString(429));
        }

        /// <summary>
        /// 获取单据的表头
        /// </summary>
        /// <param name="billtype"></param>
        /// <returns></returns>
        private IHashObjectList GetBillHeadHiddenList(string billtype)
        {
            // Looks up which header fields are hidden for the given bill type.
            OperatorBillHeadAuthority obha = new OperatorBillHeadAuthority();
            return obha.GetHiddenList(billtype);
        }

        public override int GetBillType()
        {
            // The same 429 is used in Initialize and LoadBill, so all three must change together.
            return 429;
        }

        [WebMethod]
        public override IHashObject SaveBill(IHashObject bill)
        {
            PassVchCoupon pass = ObjFty.New<PassVchCoupon, PassVchCoupon_StypeOutBill>();
            // PassVchCoupon_StypeOutBill supplies the detail-save step for this bill type. If Pass
            // throws, no new bill is built.
            IHashObject result = pass.Pass(bill);
            // The result also carries a new bill built by NewBill from the submitted bill, under
            // "newbill".
            result["newbill"] = this.NewBill(bill);
            return result;
        }

        /// <summary>
        /// 单据加载
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <returns></returns>
        [WebMethod]
        public override IHashObject LoadBill(int billnumberId)
        {
            string strSql = String.Empty;

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Every join is LEFT, so a missing employee, stock, unit or account leaves its
                // name null instead of dropping the bill. The account join matches on both account
                // id and branch.
                strSql = @"
                        SELECT e1.FullName AS Maker,e5.FullName AS updateename,e3.fullname as tallyer,cbi.BillDate,cbi.BillCode,
                            cbi.STypeId,S.FullName AS sfullname,cbi.FromType,cbi.OutKTypeId AS outktypeid,k.FullName AS outkfullname,
                            cbi.inKTypeId AS inktypeid,k2.FullName AS inkfullname,
                            cbi.BTypeId,b1.FullName AS bfullname,cbi.DealBTypeId,b2.FullName AS dealbname,
                            cbi.ETypeId,e4.FullName AS efullname,cbi.DTypeId,d.FullName AS dfullname,
                            cbi.Cid,ac.FullName AS fullname,cbi.Rate,cbi.ATypeId1,aa.FullName AS atypeid1name,cbi.Comment,cbi.Explain,
                            cbi.IfAudit,cbi.Draft,cbi.IfCheck,cbi.RedWord,cbi.IsIni,cbi.IfYearBill,cbi.BillNumberId,
                            cbi.NTotalInMoney,cbi.TotalInMoney,cbi.TotalMoney,cbi.NTotalMoney,cbi.PreferenceMoney,cbi.NPreferenceMoney,cbi.CheckeTime
                        FROM dbo.Coupon_BillIndex cbi
                        LEFT JOIN dbo.employee e1 ON cbi.Maker=e1.typeId
                        LEFT JOIN dbo.employee e2 ON cbi.Checker=e2.typeId
                        LEFT JOIN dbo.employee e3 ON cbi.TallyId=e3.typeId
                        LEFT JOIN dbo.employee e4 ON cbi.ETypeId=e4.typeId
                        LEFT JOIN dbo.employee e5 ON cbi.updateE=e5.typeId
                        LEFT JOIN dbo.SType S ON cbi.STypeId=S.TypeId
                        LEFT JOIN dbo.Stock k ON cbi.OutKTypeId= k.typeId
                        LEFT JOIN dbo.Stock k2 ON cbi.inKTypeId= k2.typeId
                        LEFT JOIN dbo.btype b1 ON cbi.BTypeId=b1.typeId
                        LEFT JOIN dbo.btype b2 ON cbi.DealBTypeId=b2.typeId
                        LEFT JOIN dbo.Department d ON cbi.DTypeId=d.typeid
                        LEFT JOIN dbo.Ac_Currency ac ON cbi.Cid=ac.CId
                        LEFT JOIN dbo.Ac_Account aa ON (cbi.ATypeId1 = aa.typeid AND cbi.STypeId=aa.StypeId)
                        WHERE cbi.BillNumberId=@BillNumberId";
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                IHashObject BillIndex = dbHelper.SelectFirstRow(strSql);
                // A missing header row returns null, and no details are queried.
                if (BillIndex == null) return null;
                // The bill type is not in the select list, so it is set here for the client.
                BillIndex["billtype"] = 429;

                // Coupon type codes 1/2/3 and invalid type codes 1/2/3 become text labels, and any
                // other code becomes ''. unitrelation shows a tick only for type 3. Total and
                // Comment are aliased costtotal and base, the same keys PassVchCoupon_StypeOutBill
                // reads when saving.
                strSql = @"
                        SELECT cob.CouponCode,cob.CouponId,cti.UserCode,cti.FullName,cti.CouponType,cti.InvalidType,
                            CASE cti.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' WHEN 3 THEN '兑换券' ELSE '' END AS coupontypename,
                            cti.CouponValue,cti.Discount,CASE WHEN cti.CouponType=3 THEN '√' ELSE '' END AS unitrelation,cob.Qty,
                            cob.Price,cob.Total as costtotal,cob.Comment AS base,
                            CASE cti.InvalidType WHEN 1 THEN '不失效' WHEN 2 THEN '固定期限' WHEN 3 THEN '固定时间' ELSE '' END AS invalidtypename
                        FROM dbo.Coupon_AllotBillStype cob
                        LEFT JOIN dbo.Coupon_TypeInfo cti ON cob.CouponId = cti.CouponId
                        WHERE cob.BillNumberId=@BillNumberId";
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                // The detail rows go under "details", the key the save side reads from the
                // submitted bill.
                BillIndex["details"] = dbHelper.Select(strSql);

                return BillIndex;
            }
        }


    }
}
