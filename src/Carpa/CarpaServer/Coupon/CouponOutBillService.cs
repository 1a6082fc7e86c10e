/*
 * Handles the coupon-out bill, bill type 424. CouponOutBillService is the page service: it loads a
 * stored bill by its number id and hands posted bills to a PassVchCoupon for saving.
 * PassVchCoupon_OutBill overrides PassVchCoupon's BillDetailSaveDT. That override turns
 * savebill["details"] into a DataTable, passes it to the stored procedure
 * Gp_InsertCouponOutBillDT, and then updates the initial-bill figures. LoadBill's detail query
 * aliases its columns (costtotal, outdatetime, base) to the same keys the detail step reads, which
 * keeps loaded and saved bills in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Carpa.ComponentModel;
using Carpa.Utility;
using CarpaServer.Vch.Interface;
using CarpaServer.Vch;
using Carpa.Web.Script;
using Carpa.Logging;
using Carpa.Web.Ajax;
using CarpaServer.Vch.NewVch;
using CarpaServer.CarpaClasses;
using Carpa.XiWa.Script;


namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券：出券单
    /// </summary>
    [NeedLogin]
    public class CouponOutBillService : CouponBillService
    {
        //功能权限
        public override void Initialize()
        {
            // Base initialization runs first. The two Context entries then pair permission
            // constants with the keys "LoadAuditBill" and "VaildataSave", exactly as spelled.
            base.Initialize();
            base.Context["LoadAuditBill"] = Limit.LIMIT_COUPON_OUTBILL_VCHTYPE;
            base.Context["VaildataSave"] = Limit.LIMIT_COUPON_OUTBILL_VCHPASS;
        }

        /// <summary>
        /// 424 is also written into bill["billtype"] by LoadBill, so the two values must change
        /// together.
        /// </summary>
        public override int GetBillType() { return 424; }

        [WebMethod]
        public override IHashObject SaveBill(IHashObject bill)
        {
            // ObjFty builds the PassVchCoupon with PassVchCoupon_OutBill as the concrete type
            // argument, which is where the out-bill's BillDetailSaveDT override lives.
            PassVchCoupon vch = ObjFty.New<PassVchCoupon, PassVchCoupon_OutBill>();
            var result = vch.Pass(bill);
            // Whatever Pass returns goes back to the caller with an extra "newbill" entry, built
            // by NewBill from the same posted bill.
            result["newbill"] = NewBill(bill);
            return result;
        }

        /// <summary>
        /// 载入单据
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <returns></returns>
        [WebMethod]
        public override IHashObject LoadBill(int billnumberId)
        {
            // Runs two queries on one helper, both keyed by the same bill number id: the header
            // from Coupon_BillIndex, then the lines from Coupon_OutBill.
            string sqlStr = string.Empty;
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                //单据载入
                sqlStr =
@"
                        SELECT e1.FullName AS Maker,e5.FullName AS updateename,e3.fullname as tallyer,cbi.BillDate,cbi.BillCode,
                            cbi.STypeId,S.FullName AS sfullname,cbi.FromType,cbi.OutKTypeId AS ktypeid,k.FullName AS kfullname,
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
                        LEFT JOIN dbo.Stock k ON cbi.OutKTypeId= k.typeId
                        LEFT JOIN dbo.btype b1 ON cbi.BTypeId=b1.typeId
                        LEFT JOIN dbo.btype b2 ON cbi.DealBTypeId=b2.typeId
                        LEFT JOIN dbo.Department d ON cbi.DTypeId=d.typeid
                        LEFT JOIN dbo.Ac_Currency ac ON cbi.Cid=ac.CId
                        LEFT JOIN dbo.Ac_Account aa ON (cbi.ATypeId1 = aa.typeid AND cbi.STypeId=aa.StypeId)
                        WHERE cbi.BillNumberId=@BillNumberId";
                // Every lookup in the header query is a LEFT JOIN, so a header whose employee,
                // stock, unit, department, currency or account is missing still comes back, with
                // null names. The account join also requires the account's STypeId to match the
                // bill's.
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                IHashObject bill = dbHelper.SelectFirstRow(sqlStr);
                // No header row means there is no such bill, and null is returned before the
                // detail query runs.
                if (bill == null)
                {
                    return null;
                }
                bill["billtype"] = 424;
                
                //明细载入
                sqlStr =
@"
                        SELECT cob.CouponCode,cob.CouponId,cti.UserCode,cti.FullName,cti.CouponType,cti.InvalidType,
                            CASE cti.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' WHEN 3 THEN '兑换券' ELSE '' END AS coupontypename,
                            cti.CouponValue,cti.Discount,CASE WHEN cti.CouponType=3 THEN '√' ELSE '' END AS unitrelation,cob.Qty,
                            cob.Price,cob.NPrice,cob.Total AS costtotal,cob.NTotal,cob.OutDate AS outdatetime,cob.InvalidDate,cob.CargoId,cob.BackQty,cob.Comment AS base,
                            CASE cti.InvalidType WHEN 1 THEN '不失效' WHEN 2 THEN '固定期限' WHEN 3 THEN '固定时间' ELSE '' END AS invalidtypename
                        FROM dbo.Coupon_OutBill cob
                        LEFT JOIN dbo.Coupon_TypeInfo cti ON cob.CouponId = cti.CouponId
                        WHERE cob.BillNumberId=@BillNumberId";
                // The parameter is added again for the detail query. Its CASE expressions turn
                // CouponType 1/2/3 and InvalidType 1/2/3 into display names, and aliases such as
                // costtotal, outdatetime and base match the keys GetBillDetailDT reads on save.
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                bill["details"] = dbHelper.Select(sqlStr);
                
                return bill;
            }
        }
    }

    /// <summary>
    /// 出券单的验证接口
    /// </summary>
    public class PassVchCoupon_OutBill : PassVchCoupon
    {
        /// <summary>
        /// 保存单据明细
        /// </summary>
        protected override void BillDetailSaveDT()
        {
            // Each half of this step is timed as a lap on the current user's StopWatchLog, started
            // and stopped under the same name.
            CarpaServer.Vch.NewVch.Utils.StopWatchLog sw = CarpaServer.Vch.NewVch.Utils.StopWatchLog.GetStopWatch(UserInfo.UserID);
            sw.StartLap("BillDetailSaveDT().[Gp_InsertCouponOutBillDT]");
            //保存单据资料
            DataTable billdetaildt = new DataTable();
            // Building the table and running Gp_InsertCouponOutBillDT share one try. A failure in
            // either goes to CheckSystemExceptionError with the message that creating the bill
            // details failed.
            try
            {
                billdetaildt = GetBillDetailDT();
                this.dbHelper.AddParameter("@details", billdetaildt);
                this.dbHelper.ExecuteReturnValueProcedure("Gp_InsertCouponOutBillDT");
            }
            catch (Exception ex)
            {
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }
            sw.StopLap("BillDetailSaveDT().[Gp_InsertCouponOutBillDT]");

            // Once the details are stored, the initial-bill figures are updated from the bill's
            // total quantity, completed quantity, total money and completed total.
            sw.StartLap("BillDetailSaveDT().UpdateIniBillJs()");
            //处理暂估单
            utils.UpdateIniCouponBillJs(bill.Ext.totalQty, bill.ncomleteQty, bill.ntotalmoney, bill.ncompletetotal);

            // The check fires only for an initial bill (isini 1) with a nonzero completed quantity
            // while paymenforbill is on and paymentforptype is off. Its message says the bill must
            // be settled by bill.
            CarpaServer.Vch.VchUtils.CheckError(bill.isini == 1 && bill.ncomleteQty != 0
                && UserConfig.paymenforbill && !UserConfig.paymentforptype,
                "由于系统启用了收付款环节按单结算，本单据未按单结算，请确认后重试！");
            sw.StopLap("BillDetailSaveDT().UpdateIniBillJs()");
        }

        /// <summary>
        /// 保存单据明细
        /// </summary>
        /// <returns></returns>
        private DataTable GetBillDetailDT()
        {
            //定义DataTable
            DataTable dt = new DataTable();
            // The columns are added without a type, so the table holds every value as a string.
            // The fill loop below walks this array in order.
            string[] cols ={
							"ID",
							"BillNumberID",
							"Couponcode",
							"Comment ",
                            "CouponId",
                            "Qty",
                            "Price",
                            "NPrice",
                            "Total",
                            "NTotal",
                            "OutDate",
                            "InvalidDate",
                            "CargoId",
                            "BackQty"
                            };
            foreach (string str in cols)
            {
                dt.Columns.Add(str);
            }

            // Each entry of savebill["details"] becomes one row. idx restarts at 0 for every row
            // and steps through cols, so the assignments must stay in the same order as the array.
            IList details = savebill["details"] as IList;
            int idx;
            foreach (IHashObject detail in details)
            {
                idx = 0;
                var row = dt.NewRow();
                // Missing keys fall back to defaults: id 0, text fields empty, quantities and
                // amounts 0, and cargoid "0".
                row[cols[idx++]] = detail.GetValue<int>("id", 0);
                row[cols[idx++]] = bill.billnumberid;
                row[cols[idx++]] = detail.GetValue<string>("couponcode", ""); //单据上的编码
                row[cols[idx++]] = detail.GetValue<string>("base", "");//表体备注
                row[cols[idx++]] = detail.GetValue<string>("couponid", "");
                row[cols[idx++]] = detail.GetValue<decimal>("qty", 0);
                row[cols[idx++]] = detail.GetValue<decimal>("price", 0);
                // Price and NPrice both take the detail's "price", and the next two columns, Total
                // and NTotal, both take "costtotal".
                row[cols[idx++]] = detail.GetValue<decimal>("price", 0);
                row[cols[idx++]] = detail.GetValue<decimal>("costtotal", 0);
                row[cols[idx++]] = detail.GetValue<decimal>("costtotal", 0);
                row[cols[idx++]] = string.IsNullOrEmpty(detail.GetValue<string>("outdatetime", string.Empty)) ? null : detail.GetValue<string>("outdatetime");
                row[cols[idx++]] = string.IsNullOrEmpty(detail.GetValue<string>("invaliddate", string.Empty)) ? null : detail.GetValue<string>("invaliddate");
                row[cols[idx++]] = detail.GetValue<string>("cargoid", "0");
                row[cols[idx++]] = detail.GetValue<decimal>("backqty", 0);
                dt.Rows.Add(row);
            }
            return dt;
        }

        private DataTable GetBillPtypeDetailDT()
        {
            DataTable dt = new DataTable();
            string[] cols ={
							"BillnumberId",
							"Couponcode",
							"ptypeid",
                            "couponid",
							"qty",
                            "price",
                            "nprice",
							"total",
                            "ntotal",
                            "Comment"};
            foreach (string col in cols)
            {
                dt.Columns.Add(col);
            }

            IList details = savebill["details"] as IList;
            IList ptypes;
            int idx;
            foreach (HashObject detail in details)
            {
                if (detail.ContainsKey("ptypeinfo"))
                {
                    ptypes = detail["ptypeinfo"] as IList;
                    foreach (HashObject ptype in ptypes)
                    {
                        idx = 0;
                        var row = dt.NewRow();
                        row[cols[idx++]] = bill.billnumberid;
                        row[cols[idx++]] = ptype.GetValue<string>("couponcode", ""); //单据上的编码
                        row[cols[idx++]] = ptype.GetValue<string>("ptypeid", "");
                        row[cols[idx++]] = ptype.GetValue<string>("couponid", "");
                        row[cols[idx++]] = ptype.GetValue<string>("qty", "0");
                        row[cols[idx++]] = ptype.GetValue<string>("price", "0");
                        row[cols[idx++]] = ptype.GetValue<string>("price", "0");
                        row[cols[idx++]] = ptype.GetValue<string>("costtotal", "0");
                        row[cols[idx++]] = ptype.GetValue<string>("costtotal", "0");
                        row[cols[idx++]] = ptype.GetValue<string>("base", "");//表体备注

                        dt.Rows.Add(row);
                    }
                }
            }
            return dt;
        }

    }
}
