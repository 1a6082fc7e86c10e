/*
 * Bill service for coupon allot bills, bill type 425. Initialize stores the view and pass
 * permission limits in Context. SaveBill passes the bill through a PassVchCoupon_AllotBill and
 * adds the result of NewBill. LoadBill reads one bill header and its coupon detail lines into a
 * hash that the client can edit and send back to SaveBill.
 */
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Coupon;
using Carpa.Web.Ajax;

namespace CarpaServer.Coupon
{
    public class CouponAllotBillService : CouponBillService
    {
        /// <summary>
        /// Base initialization runs first. The two permission limits are then added under the
        /// "LoadAuditBill" and "VaildataSave" keys.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Context["LoadAuditBill"] = Limit.LIMIT_COUPON_ALLOTBILL_VCHTYPE;
            Context["VaildataSave"] = Limit.LIMIT_COUPON_ALLOTBILL_VCHPASS;
        }

        public override int GetBillType()
        {
            return 425;
        }
        [WebMethod]
        public override IHashObject SaveBill(IHashObject bill)
        {
            PassVchCoupon Pab = ObjFty.New<PassVchCoupon, PassVchCoupon_AllotBill>();
            IHashObject billnumberids = Pab.Pass(bill);
            billnumberids["newbill"] = NewBill(bill);
            return billnumberids;
        }
        [WebMethod]
        public override IHashObject LoadBill(int billnumberId)
        {
            string sql = string.Empty;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Every lookup uses a LEFT JOIN. A missing employee, stock, department, unit or
                // currency row therefore leaves its name null instead of dropping the bill.
                sql = @"
                        SELECT e1.FullName AS Maker,e5.FullName AS updateename,e2.FullName AS checker,e3.fullname as tallyer,cbi.BillDate,cbi.BillCode,
                            cbi.STypeId,S.FullName AS sfullname,cbi.OutKTypeId AS outktypeid,k1.FullName AS outkfullname,
                            cbi.InKTypeId AS inktypeid,k2.FullName AS inkfullname,
                            cbi.ETypeId,e4.FullName AS efullname,cbi.DTypeId,d.FullName AS dfullname,
                            cbi.Cid,ac.FullName AS fullname,cbi.Rate,cbi.Comment,
                            cbi.IfAudit,cbi.Draft,cbi.IfCheck,cbi.RedWord,cbi.IsIni,cbi.IfYearBill,cbi.BillNumberId,cbi.CheckeTime
                        FROM dbo.Coupon_BillIndex cbi
                        LEFT JOIN dbo.employee e1 ON cbi.Maker=e1.typeId
                        LEFT JOIN dbo.employee e2 ON cbi.Checker=e2.typeId
                        LEFT JOIN dbo.employee e3 ON cbi.TallyId=e3.typeId
                        LEFT JOIN dbo.employee e4 ON cbi.ETypeId=e4.typeId
                        LEFT JOIN dbo.employee e5 ON cbi.updateE=e5.typeId
                        LEFT JOIN dbo.SType S ON cbi.STypeId=S.TypeId
                        LEFT JOIN dbo.Stock k1 ON cbi.OutKTypeId= k1.typeId
                        LEFT JOIN dbo.Stock k2 ON cbi.InKTypeId= k2.typeId
                        LEFT JOIN dbo.Department d ON cbi.DTypeId=d.typeid
                        LEFT JOIN dbo.Ac_Currency ac ON cbi.Cid=ac.CId
                        WHERE cbi.BillNumberId=@BillNumberId";
                dbHelper.AddParameter("@BillNumberId", billnumberId);

                IHashObject bill = dbHelper.SelectFirstRow(sql);
                if (bill == null)
                {
                    return null;
                }
                bill["billtype"] = 425;
                // Coupon type 1, 2 or 3 becomes a text label, and any other value becomes an empty
                // string. Unitrelation is a check mark only for type 3. InvalidType 1 to 3 is
                // mapped to labels the same way. The detail comment is returned as "base", the key
                // PassVchCoupon_AllotBill reads a comment from.
                sql = @"
                        SELECT cab.CouponCode,cab.CouponId,cti.UserCode,cti.FullName,cab.Qty,
                            CASE cti.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' WHEN 3 THEN '兑换券' ELSE '' END AS coupontypename,
                            cti.CouponValue,cti.Discount,CASE WHEN cti.CouponType=3 THEN '√' ELSE '' END AS unitrelation,
                            CASE cti.InvalidType WHEN 1 THEN '不失效' WHEN 2 THEN '固定期限' WHEN 3 THEN '固定时间' ELSE '' END AS invalidtypename,
                            cab.InCargoId,cab.OutCargoId,cab.comment as base
                        FROM dbo.Coupon_AllotBill cab
                        LEFT JOIN dbo.Coupon_TypeInfo cti ON cab.CouponId = cti.CouponId
                        WHERE cab.BillNumberId=@BillNumberId";
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                bill["details"] = dbHelper.Select(sql);
                return bill;
            }

        }


    }
}
