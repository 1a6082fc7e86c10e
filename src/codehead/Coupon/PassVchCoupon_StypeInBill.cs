/*
 * Writes the detail rows of a coupon stype transfer in-stock bill. Each detail hash in savebill is
 * copied into a table row, with defaults filling absent keys. The table then goes to
 * Gp_InsertCouponStypeInBillDT in one call. Afterwards the method updates opening-bill settlement
 * figures. It stops the save when an opening bill would break per-bill payment settlement.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Carpa.Web.Script;
using CarpaServer.Common;
namespace CarpaServer.Coupon
{
    public class PassVchCoupon_StypeInBill : PassVchCoupon
    {
        override protected void BillDetailSaveDT()
        {
            CarpaServer.Vch.NewVch.Utils.StopWatchLog stopWatch = CarpaServer.Vch.NewVch.Utils.StopWatchLog.GetStopWatch(UserInfo.UserID);
            stopWatch.StartLap("BillDetailSaveDT().[Gp_InsertCouponStypeInBillDT]");
            // The order must match the k++ sequence below, because each name takes the next value.
            string[] fields = new string[] {
                    "BillNumberID"
					,"Couponcode"
					,"Comment"
					,"CouponId"
					,"Qty"
					,"Price"
					,"Total"
					,"CostPrice"
					,"NCostPrice"
					,"CostTotal"
					,"NCostTotal"
					,"OutCargoId"
					,"InCargoId"
					,"InDate"
                    , "InvalidDate"
                    , "InStockDate"};
            DataTable dt = new DataTable();
            foreach (string s in fields)
                dt.Columns.Add(s);


            // Details come from the submitted bill hash, not from the converted bill object.
            IList details = savebill["details"] as IList;
            foreach (IHashObject detail in details)
            {
                int k = 0;
                DataRow dr = dt.NewRow();
                dr[fields[k++]] = bill.billnumberid;
                dr[fields[k++]] = detail.GetValue<string>("couponcode", "");
                dr[fields[k++]] = detail.GetValue<string>("base", "");
                dr[fields[k++]] = detail.GetValue<string>("couponid", "0");
                dr[fields[k++]] = detail.GetValue<decimal>("qty", new decimal(0));
                dr[fields[k++]] = detail.GetValue<decimal>("price", new decimal(0));
                // Price and costtotal are reused for the cost columns. Example: price 5 and
                // costtotal 50 give Total 50, CostPrice and NCostPrice 5, and CostTotal and
                // NCostTotal 50.
                dr[fields[k++]] = detail.GetValue<decimal>("costtotal", new decimal(0));
                dr[fields[k++]] = detail.GetValue<decimal>("price", new decimal(0));
                dr[fields[k++]] = detail.GetValue<decimal>("price", new decimal(0));
                dr[fields[k++]] = detail.GetValue<decimal>("costtotal", new decimal(0));
                dr[fields[k++]] = detail.GetValue<decimal>("costtotal", new decimal(0));
                dr[fields[k++]] = detail.GetValue<string>("outcargoid", "0");
                dr[fields[k++]] = detail.GetValue<string>("incargoid", "0");
                // Empty date strings become null rather than empty text. InDate is read from the
                // indatetime key.
                dr[fields[k++]] = (string.IsNullOrEmpty(detail.GetValue<string>("indatetime", string.Empty)) ? null : detail.GetValue<string>("indatetime"));
                dr[fields[k++]] = (string.IsNullOrEmpty(detail.GetValue<string>("invaliddate", string.Empty)) ? null : detail.GetValue<string>("invaliddate"));
                dr[fields[k++]] = (string.IsNullOrEmpty(detail.GetValue<string>("instockdate", string.Empty)) ? null : detail.GetValue<string>("instockdate"));
                dt.Rows.Add(dr);
            }

            try
            {
                dbHelper.AddParameter("@details", dt);
                dbHelper.ExecuteReturnValueProcedure("Gp_InsertCouponStypeInBillDT");
            }
            catch (Exception ex)
            {
                // A failure is passed to the helper with a message that the detail rows could not
                // be created.
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }
            stopWatch.StopLap("BillDetailSaveDT().[Gp_InsertCouponInBillDT]");

            stopWatch.StartLap("BillDetailSaveDT().UpdateIniBillJs()");
            utils.UpdateIniCouponBillJs(bill.Ext.totalQty, bill.ncomleteQty, bill.ntotalmoney, bill.ncompletetotal);
            // Fails when an opening bill has a non-zero ncomleteQty while per-bill payment
            // settlement is on and per-item settlement is off.
            CarpaServer.Vch.VchUtils.CheckError((bill.isini == 1 && bill.ncomleteQty != 0 && UserConfig.paymenforbill && !UserConfig.paymentforptype), "由于系统启用了收付款环节按单结算，本单据未按单结算，请确认后重试！");
   
            stopWatch.StopLap("BillDetailSaveDT().UpdateIniBillJs()");
            
        }
    }
}
