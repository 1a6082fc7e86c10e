/*
 * Supplies the detail-save step for coupon out-stock bills. BillDetailSaveDT turns the submitted
 * "details" list into a DataTable and passes it as @details to Gp_InsertCouponStypeOutBillDT. It
 * then updates the initial-bill totals and checks the settlement setting. Each stage is timed as a
 * named lap on the current user's StopWatchLog.
 */
using System;
using System.Data;
using PelneLor.DataCenter;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Vch.NewVch.Utils;
using System.Collections;
using CarpaServer.Base;
using CarpaServer.Service;
using CarpaServer.Vch;
namespace CarpaServer.Coupon
{
    public class PassVchCoupon_StypeOutBill : PassVchCoupon
    {
        protected override void BillDetailSaveDT()
        {
            StopWatchLog stopWatch = StopWatchLog.GetStopWatch(UserInfo.UserID);
            stopWatch.StartLap("BillDetailSaveDT().[Gp_InsertCouponStypeOutBillDT]");
            DataTable dt = new DataTable();
            try
            {
                dt = GetBillDetailDT();
                dbHelper.AddParameter("@details", dt);
                dbHelper.ExecuteReturnValueProcedure("Gp_InsertCouponStypeOutBillDT");
            }
            catch (Exception e)
            {
                // Insert failures are passed to CheckSystemExceptionError with a fixed "failed to
                // create bill details" message.
                utils.CheckSystemExceptionError(true, e, "创建单据明细失败，请确认后重试！");
            }
            stopWatch.StopLap("BillDetailSaveDT().[Gp_InsertCouponStypeOutBillDT]");

            stopWatch.StartLap("BillDetailSaveDT().UpdateIniBillJs()");
            // Passes the bill's total quantity, completed quantity, total money and completed
            // total to the initial-bill update.
            utils.UpdateIniCouponBillJs(bill.Ext.totalQty, bill.ncomleteQty, bill.ntotalmoney, bill.ncompletetotal);
            // Rejects an initial bill (isini 1) with a non-zero completed quantity when
            // paymenforbill is on and paymentforptype is off.
            VchUtils.CheckError(bill.isini == 1 && bill.ncomleteQty != 0 && UserConfig.paymenforbill && !UserConfig.paymentforptype,
                "由于系统启用了收付款环节按单结算，本单据未按单结算，请确认后重试！");
            stopWatch.StopLap("BillDetailSaveDT().UpdateIniBillJs()");
        }

        private DataTable GetBillDetailDT()
        {
            DataTable dt = new DataTable();
            // Columns are added without a type. Their order matters, because each row is filled by
            // walking this array with m.
            String[] columnArr = {"BillNumberID","Couponcode", "Comment", "CouponId", "Qty", "Price", "Total"
                        , "CostPrice", "NCostPrice", "CostTotal", "NCostTotal", "OutCargoId", "InCargoId",
                        "InDate","InvalidDate","InStockDate"};
            foreach (string column in columnArr)
            {
                dt.Columns.Add(column);
            }
            // If "details" is missing or not an IList, details is null and the foreach throws
            // NullReferenceException.
            IList details = savebill["details"] as IList;
            int m;
            foreach (IHashObject d in details)
            {
                m = 0;
                DataRow dr = dt.NewRow();
                // m resets per row, so each assignment lands on the next name in columnArr. Adding
                // or moving a column means moving its assignment too.
                dr[columnArr[m++]] = bill.billnumberid;
                dr[columnArr[m++]] = d.GetValue<string>("couponcode", "");
                dr[columnArr[m++]] = d.GetValue<string>("base", "");
                dr[columnArr[m++]] = d.GetValue<string>("couponid", "0");
                dr[columnArr[m++]] = d.GetValue<decimal>("qty", 0);
                dr[columnArr[m++]] = d.GetValue<decimal>("price", 0);
                dr[columnArr[m++]] = d.GetValue<decimal>("costtotal", 0);
                // CostPrice and NCostPrice both take the detail's price, just as Total, CostTotal
                // and NCostTotal all take costtotal.
                dr[columnArr[m++]] = d.GetValue<decimal>("price", 0);
                dr[columnArr[m++]] = d.GetValue<decimal>("price", 0);
                dr[columnArr[m++]] = d.GetValue<decimal>("costtotal", 0);
                dr[columnArr[m++]] = d.GetValue<decimal>("costtotal", 0);
                dr[columnArr[m++]] = d.GetValue<string>("outcargoid", "0");
                dr[columnArr[m++]] = d.GetValue<string>("incargoid", "0");
                // An empty date string is written as null, not "". InStockDate below reuses
                // indatetime.
                dr[columnArr[m++]] = string.IsNullOrEmpty(d.GetValue<string>("indatetime", string.Empty)) ? null : d.GetValue<string>("indatetime");
                dr[columnArr[m++]] = string.IsNullOrEmpty(d.GetValue<string>("invaliddate", string.Empty)) ? null : d.GetValue<string>("invaliddate");
                dr[columnArr[m++]] = string.IsNullOrEmpty(d.GetValue<string>("indatetime", string.Empty)) ? null : d.GetValue<string>("indatetime");
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
