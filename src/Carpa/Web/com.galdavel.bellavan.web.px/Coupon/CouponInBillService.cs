/*
 * Handles coupon stock-in bills. Initialize exposes the bill's permission codes. SaveBill hands
 * the bill to PassVchCoupon_InBill, obtained through ObjFty, and returns its result plus a fresh
 * bill. LoadBill rebuilds a bill from the index and detail tables. PassVchCoupon_InBill overrides
 * the detail-save step of the shared coupon pass. It packs the detail lines into a table for
 * Gp_InsertCouponInBillDT, then updates the opening-bill totals and checks the per-bill settlement
 * setting.
 */
using System;
using System.Collections;
using System.Data;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Utils;
using CarpaServer.Vch;
using Carpa.Web.Framework.Log;
using Carpa.Web.Framework.LogEntity;
using Carpa.Utility;
using Carpa.Utility.ExceptionHandling;
using Carpa.Data;
using NPOI.SS.UserModel;


namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券入库单服务类。
    /// </summary>
    [NeedLogin]
    public class CouponInBillService : CouponBillService
    {

        public override void Initialize()
        {
            base.Initialize();
            // The page reads these two context keys as the permission codes for loading or
            // auditing the bill and for saving it.
            base.Context["LoadAuditBill"] = Limit.LIMIT_COUPON_INBILL_VCHTYPE;
            base.Context["VaildataSave"] = Limit.LIMIT_COUPON_INBILL_VCHPASS;
        }

        /// <summary>
        /// The base service uses this bill type to tell this bill apart from other coupon bills.
        /// </summary>
        public override int GetBillType()
        {
            return (int)VchType.CouponInBill;
        }

        /// <summary>
        /// 保存单据。
        /// </summary>
        /// <param name="bill">单据数据</param>
        /// <returns>返回单据编号等必要的操作结果数据</returns>
        [WebMethod]
        public override IHashObject SaveBill(IHashObject bill)
        {
            // ObjFty.New supplies the pass, typed as the base PassVchCoupon with this class's
            // subclass named, so BillDetailSaveDT below runs during Pass.
            PassVchCoupon pass = ObjFty.New<PassVchCoupon, PassVchCoupon_InBill>();

            IHashObject resultdata = pass.Pass(bill);
            // The result returns the saved bill's data together with a blank bill built from the
            // same input, ready for the next entry.
            resultdata["newbill"] = NewBill(bill);

            return resultdata;
        }

        /// <summary>
        /// 读取单据。
        /// </summary>
        /// <param name="billnumberId">单据编号</param>
        /// <returns>返回单据数据</returns>
        [WebMethod]
        public override IHashObject LoadBill(int billnumberId)
        {
            string sql = string.Empty;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {

                // The header query resolves each id to a display name through LEFT JOINs, so a
                // missing employee, unit or account leaves only that name null. The account join
                // also requires the same STypeId.
                sql = @"
                        SELECT e1.FullName AS Maker,e5.FullName AS updateename,e2.FullName AS checker,e3.fullname as tallyer,cbi.BillDate,cbi.BillCode,
                            cbi.STypeId,S.FullName AS sfullname,cbi.FromType,cbi.InKTypeId AS ktypeid,k.FullName AS kfullname,
                            cbi.BTypeId,b1.FullName AS bfullname,cbi.DealBTypeId,b2.FullName AS dealbname,
                            cbi.ETypeId,e4.FullName AS efullname,cbi.DTypeId,d.FullName AS dfullname,
                            cbi.Cid,ac.FullName AS fullname,cbi.Rate,cbi.ATypeId1,aa.FullName AS atypeid1name,cbi.Comment,
                            cbi.IfAudit,cbi.Draft,cbi.IfCheck,cbi.RedWord,cbi.IsIni,cbi.IfYearBill,cbi.BillNumberId,
                            cbi.NTotalInMoney,cbi.TotalInMoney,cbi.TotalMoney,cbi.NTotalMoney,cbi.PreferenceMoney,cbi.NPreferenceMoney,cbi.CheckeTime
                        FROM dbo.Coupon_BillIndex cbi
                        LEFT JOIN dbo.employee e1 ON cbi.Maker=e1.typeId
                        LEFT JOIN dbo.employee e2 ON cbi.Checker=e2.typeId
                        LEFT JOIN dbo.employee e3 ON cbi.TallyId=e3.typeId
                        LEFT JOIN dbo.employee e4 ON cbi.ETypeId=e4.typeId
                        LEFT JOIN dbo.employee e5 ON cbi.updateE=e5.typeId
                        LEFT JOIN dbo.SType S ON cbi.STypeId=S.TypeId
                        LEFT JOIN dbo.Stock k ON cbi.InKTypeId= k.typeId
                        LEFT JOIN dbo.btype b1 ON cbi.BTypeId=b1.typeId
                        LEFT JOIN dbo.btype b2 ON cbi.DealBTypeId=b2.typeId
                        LEFT JOIN dbo.Department d ON cbi.DTypeId=d.typeid
                        LEFT JOIN dbo.Ac_Currency ac ON cbi.Cid=ac.CId
                        LEFT JOIN dbo.Ac_Account aa ON (cbi.ATypeId1 = aa.typeid AND cbi.STypeId=aa.StypeId)
                        WHERE cbi.BillNumberId=@BillNumberId";
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                IHashObject data = dbHelper.SelectFirstRow(sql);
                // An unknown bill id returns null before the detail query runs.
                if (data == null)
                {
                    return null;
                }

                // billtype is set here because the header query does not select it.
                data["billtype"] = (int)VchType.CouponInBill;

                // Coupon type and expiry type codes are turned into labels in SQL. Type 3 also
                // gets a check mark in unitrelation.
                sql = @"
                        SELECT cib.CouponCode,cib.CouponId,cti.UserCode,cti.FullName,cti.InvalidType,
                            CASE cti.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' WHEN 3 THEN '兑换券' ELSE '' END AS coupontypename,
                            cti.CouponValue,cti.Discount,CASE WHEN cti.CouponType=3 THEN '√' ELSE '' END AS unitrelation,cib.Qty,
                            cib.CostPrice AS price,cib.CostTotal,cib.Comment AS base,cib.CargoId,
                            CASE cti.InvalidType WHEN 1 THEN '不失效' WHEN 2 THEN '固定期限' WHEN 3 THEN '固定时间' ELSE '' END AS invalidtypename,
                            cib.InDate as indatetime,cib.InvalidDate
                        FROM dbo.Coupon_InBill cib
                        LEFT JOIN dbo.Coupon_TypeInfo cti ON cib.CouponId = cti.CouponId
                        WHERE cib.BillNumberId=@BillNumberId";

                // The bill id parameter is added again for the detail query, with the same value
                // as for the header.
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                // The details are selected by bill id only, with no ORDER BY.
                data["details"] = dbHelper.Select(sql);

                return data;
            }
        }
    }

    /// <summary>
    /// 优惠券入库单的单据校验类。
    /// 优惠券是专有单据类型，该类继承基类PassVchCoupon。
    /// </summary>
    public class PassVchCoupon_InBill : PassVchCoupon
    {
        /// <summary>
        /// The details are sent as one table parameter rather than row by row. The opening-bill
        /// totals are then updated and checked.
        /// </summary>
        protected override void BillDetailSaveDT()
        {
            // Each step is timed in laps named after it, under the current user's stopwatch.
            var watcher = Vch.NewVch.Utils.StopWatchLog.GetStopWatch(UserInfo.UserID);
            watcher.StartLap("BillDetailSaveDT().[Gp_InsertCouponInBillDT]");

            // The order of this array is the order in which each row is filled below. Adding or
            // moving a column means changing both.
            string[] names = { 
                    "BillNumberID",//单据ID

                    "Couponcode",//优惠券编码
                    "Comment",//备注
                    "CouponId",//优惠券T_行号
                    "Qty",//优惠券数量
                    "CostPrice",//优惠券成本价
                    "NCostPrice",//原币优惠券成本价
                    "CostTotal",//优惠券成本金额
                    "NCostTotal",//原币优惠券成本金额
                    "CargoId",//用于保存赠券前的赠券单号 
                    "InDate",//入库日期
                    "InvalidDate"//失效日期
                };

            // The columns are added without a type, so each holds its value as a string.
            DataTable dt = new DataTable();
            foreach (string item in names)
            {
                dt.Columns.Add(item);
            }
            // The incoming detail lines come from savebill; the bill id comes from the parsed
            // bill.
            IList details = savebill["details"] as IList;

            foreach (IHashObject detail in details)
            {
                // i walks names in step with the assignments. The first value is the bill id,
                // shared by every line.
                int i = 0;
                DataRow dr = dt.NewRow();
                dr[names[i++]] = bill.billnumberid;

                dr[names[i++]] = detail.GetValue<string>("couponcode", "");
                dr[names[i++]] = detail.GetValue<string>("base", "");
                // A missing couponid or cargoid defaults to "0", and a missing quantity, price or
                // total defaults to 0.
                dr[names[i++]] = detail.GetValue<string>("couponid", "0");
                dr[names[i++]] = detail.GetValue<decimal>("qty", (decimal)0);
                // The same price fills both CostPrice and NCostPrice. Likewise, costtotal fills
                // both totals below.
                dr[names[i++]] = detail.GetValue<decimal>("price", (decimal)0);
                dr[names[i++]] = detail.GetValue<decimal>("price", (decimal)0);
                dr[names[i++]] = detail.GetValue<decimal>("costtotal", (decimal)0);
                dr[names[i++]] = detail.GetValue<decimal>("costtotal", (decimal)0);
                dr[names[i++]] = detail.GetValue<string>("cargoid", "0");
                // An empty or missing date is stored as null rather than as an empty string.
                dr[names[i++]] = string.IsNullOrEmpty(detail.GetValue<string>("indatetime", string.Empty)) ? null : detail.GetValue<string>("indatetime");
                dr[names[i++]] = string.IsNullOrEmpty(detail.GetValue<string>("invaliddate", string.Empty)) ? null : detail.GetValue<string>("invaliddate");
                dt.Rows.Add(dr);
            }

            try
            {

                // The whole table is passed as @details, and the procedure inserts all lines in a
                // single call.
                dbHelper.AddParameter("@details", dt);

                dbHelper.ExecuteReturnValueProcedure("Gp_InsertCouponInBillDT");
            }
            catch (Exception e)
            {
                // Any failure of the insert is handed to CheckSystemExceptionError with the
                // message to show the user.
                utils.CheckSystemExceptionError(true, e, "创建单据明细失败，请确认后重试！");
            }

            watcher.StopLap("BillDetailSaveDT().[Gp_InsertCouponInBillDT]");

            watcher.StartLap("BillDetailSaveDT().UpdateIniBillJs()");
            // The opening-bill figures are updated from the bill's total quantity, completed
            // quantity and money totals.
            utils.UpdateIniCouponBillJs(bill.Ext.totalQty, bill.ncomleteQty, bill.ntotalmoney, bill.ncompletetotal);
            // An opening bill (isini 1) with a nonzero ncomleteQty is rejected when paymenforbill
            // is on and paymentforptype is off.
            VchUtils.CheckError(bill.isini == 1 && bill.ncomleteQty != 0 && UserConfig.paymenforbill && !UserConfig.paymentforptype, "由于系统启用了收付款环节按单结算，本单据未按单结算，请确认后重试！");
            watcher.StopLap("BillDetailSaveDT().UpdateIniBillJs()");
        }
    }
}
