/*
 * Saves the detail lines of a coupon back bill. BillDetailSaveDT turns savebill's "details" into a
 * table, inserts it with Gp_InsertCouponBackBillDT, and then updates the bill's running totals.
 * Each step is timed in the current user's stopwatch log. doLoadOutBill lets the client fetch
 * outgoing bills through a stored procedure.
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
    public class PassVchCoupon_BackBill : PassVchCoupon
    {
        /// <summary>
        /// Exceptions while building or inserting the details go to CheckSystemExceptionError with
        /// a user-facing message. The totals update runs after the try block.
        /// </summary>
        protected override void BillDetailSaveDT()
        {
            StopWatchLog _sl = StopWatchLog.GetStopWatch(UserInfo.UserID);
            _sl.StartLap("BillDetailSaveDT().[Gp_InsertCouponBackBillDT]");
            DataTable dt = new DataTable();
            try
            {
                //保存明细
                dt = GetBillDetailDT();
                dbHelper.AddParameter("@details", dt);
                dbHelper.ExecuteReturnValueProcedure("Gp_InsertCouponBackBillDT");
            }
            catch (Exception ex)
            {
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }
            _sl.StopLap("BillDetailSaveDT().[Gp_InsertCouponBackBillDT]");

            _sl.StartLap("BillDetailSaveDT().UpdateIniBillJs()");
            utils.UpdateIniCouponBillJs(bill.Ext.totalQty, bill.ncomleteQty, bill.ntotalmoney, bill.ncompletetotal);
            _sl.StopLap("BillDetailSaveDT().UpdateIniBillJs()");

        }
        /// <summary>
        /// Rows are filled by position through j, so assignments must follow the order in cols. The
        /// comment is taken from "base".
        /// </summary>
        private DataTable GetBillDetailDT()
        {
            DataTable details = new DataTable();
            string[] cols = new string[]
              {
                "BillNumberID", 
                "Couponcode",  
                "Comment ",
                "CouponId",  
                "Qty",
                "Price",   
                "NPrice",
                "Total",
                "NTotal",
                "CargoId", 
                "OutBillId"
              };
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
                // "price" fills both Price and NPrice, and "costtotal" fills both Total and
                // NTotal. For example, qty 2, price 5 and costtotal 10 give Qty 2, Price 5, NPrice
                // 5, Total 10 and NTotal 10. Missing cargo and out-bill ids become "0".
                row[cols[j++]] = bill.billnumberid;
                row[cols[j++]] = detail.GetValue<string>("couponcode", "");
                row[cols[j++]] = detail.GetValue<string>("base", "");
                row[cols[j++]] = detail.GetValue<string>("couponid", "");
                row[cols[j++]] = detail.GetValue<decimal>("qty", (decimal)0);
                row[cols[j++]] = detail.GetValue<decimal>("price", (decimal)0);
                row[cols[j++]] = detail.GetValue<decimal>("price", (decimal)0);
                row[cols[j++]] = detail.GetValue<decimal>("costtotal", (decimal)0);
                row[cols[j++]] = detail.GetValue<decimal>("costtotal", (decimal)0);
                row[cols[j++]] = detail.GetValue<string>("cargoid", "0");
                row[cols[j++]] = detail.GetValue<string>("outbillid", "0");
                details.Rows.Add(row);
            }
            return details;
        }
        [Carpa.Web.Ajax.WebMethod]
        public IHashObjectList doLoadOutBill(IHashObject par)
        {
            using (var dbh = AppUtils.CreateDbHelper())
            {
                return dbh.ProcedureSelect("Web_QueryCouponBackBillLoadOutBill", par);
            }
        }
    }
}
