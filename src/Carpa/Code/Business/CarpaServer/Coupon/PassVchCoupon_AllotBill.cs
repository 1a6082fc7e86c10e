/*
 * Saves the detail lines of a coupon allot bill. BillDetailSaveDT builds a table from savebill's
 * "details" list and sends it to Gp_InsertCouponAllotBillDT. It then updates the running totals
 * with the bill's quantity and money figures. Each step is timed in the current user's stopwatch
 * log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Vch.NewVch.Utils;
using System.Data;
using CarpaServer.Utils;
using CarpaServer.Vch;
using Carpa.Web;
namespace CarpaServer.Coupon
{
    public class PassVchCoupon_AllotBill : PassVchCoupon
    {
        /// <summary>
        /// Any exception from building or inserting the details goes to CheckSystemExceptionError,
        /// together with a user-facing message. The totals update runs after the try block.
        /// </summary>
        protected override void BillDetailSaveDT()
        {
            StopWatchLog _sl = StopWatchLog.GetStopWatch(UserInfo.UserID);
            _sl.StartLap("BillDetailSaveDT().[Gp_InsertCouponAllotBillDT]");
            DataTable dt = new DataTable();
            try
            {
                //保存明细
                dt = GetBillDetailDT();
                dbHelper.AddParameter("@details", dt);
                dbHelper.ExecuteReturnValueProcedure("Gp_InsertCouponAllotBillDT");
            }
            catch (Exception ex)
            {
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }
            _sl.StopLap("BillDetailSaveDT().[Gp_InsertCouponAllotBillDT]");

            _sl.StartLap("BillDetailSaveDT().UpdateIniBillJs()");
            utils.UpdateIniCouponBillJs(bill.Ext.totalQty, bill.ncomleteQty, bill.ntotalmoney, bill.ncompletetotal);
            _sl.StopLap("BillDetailSaveDT().UpdateIniBillJs()");
        }
        /// <summary>
        /// One row per detail hash. Values are set by position through j, so the assignment order
        /// must match the order in cols.
        /// </summary>
        private DataTable GetBillDetailDT()
        {
            DataTable details = new DataTable();
            string[] cols = new string[]
              {
                "billnumberid", 
                "Couponcode",  
                "couponid",  
                "InCargoId",  
                "OutCargoId",
                "Comment ",
                "Qty"
              };
            // Columns are added without a type, so each is a string column.
            for (int i = 0; i < cols.Length; i++)
            {
                details.Columns.Add(cols[i]);
            }
            IList Details = savebill["details"] as IList;
            int j;
            DataRow row;
            foreach (IHashObject detail in Details)
            {
                j = 0;
                row = details.NewRow();
                // Missing keys fall back to empty strings for the codes and comment, "0" for both
                // cargo ids, and 0 for qty.
                row[cols[j++]] = bill.billnumberid;
                row[cols[j++]] = detail.GetValue<string>("couponcode", "");
                row[cols[j++]] = detail.GetValue<string>("couponid", "");
                row[cols[j++]] = detail.GetValue<string>("InCargoId", "0");
                row[cols[j++]] = detail.GetValue<string>("OutCargoId", "0");
                row[cols[j++]] = detail.GetValue<string>("base", "");
                row[cols[j++]] = detail.GetValue<decimal>("qty", (decimal)0);
                details.Rows.Add(row);
            }

            return details;
        }
    }
}
