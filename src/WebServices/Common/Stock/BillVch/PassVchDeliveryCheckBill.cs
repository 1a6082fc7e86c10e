/*
 * Posts a delivery check bill by overriding steps of the shared PassVch flow. CheckDetails
 * validates each detail's warehouses, extra columns, product and quantity, then writes the
 * quantity and amount totals onto the bill. BillDetailSaveDT copies every detail into a table
 * passed as one parameter to GP_InsertDeliveryCheckBillDT, then attaches uploaded files to the
 * saved bill number. Auditing adds a bill-code seed save under one configuration, and
 * AutoCreateComment builds the automatic comment text.
 */
using System;

using Carpa.Web.Script;
using Carpa.Comm;
using System.Data;
using CarpaServer.Vch.NewVch.Interface;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.Common;
using CarpaServer.Vch;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 配送验收单过帐
    /// </summary>
    public class PassVchDeliveryCheckBill : PassVch
    {
        /// <summary>
        /// 保存单据
        /// </summary>
        /// <returns></returns>
        protected override void BillDetailSaveDT()
        {
            StopWatchLog watch = StopWatchLog.GetStopWatch(UserInfo.UserID);

			watch.StartLap("BillDetailSaveDT().[GP_InsertDeliveryCheckBillDT]");

            // Row values are filled by position with j++, so this column order must match the
            // assignment order below; a column added in only one place shifts every later value.
            string[] cols = new string[] 
            { 
				"BillNumberId",
				"Serial",
				"outktypeid",
				"outCargoID",
				"inktypeid",
				"inCargoID",
				"PtypeId",
				"ItemID",
				"IsCombined",
				"GoodsNumber",
				"ProduceDate",
				"ValidDate",
				"Qty",
				"Price",
				"Total",
				"UnitID",
				"MUnitID",
				"MQty",
				"MUnitRate",
				"MUnitMsg",
				"MPrice",
				"NUnitID",
				"NUnitRate",
				"NQty",
				"NUnitMsg",
				"Comment",
				"InflowQty",
				"DeliveryID",
				"GoodsCostPrice",
				"GoodsCostTotal",
                "HandZeroCost",
                "ShowOrder"
            };
            DataTable dt = new DataTable();
            foreach (string col in cols)
            {
                dt.Columns.Add(col);
            }
            int itemIndex = 1;
            foreach (Detail detail in this.bill.Details)
            {
                int j = 0;
                DataRow dr = dt.NewRow();
                dr[cols[j++]] = bill.billnumberid;
                dr[cols[j++]] = detail.serial;
                dr[cols[j++]] = detail.ktypeid; // 出库仓库
                dr[cols[j++]] = detail.OutCargoId; // 配送商出库货位
                dr[cols[j++]] = detail.ktypeid2; // 验收仓库
                dr[cols[j++]] = detail.InCargoId; // 自身验收入库货位
                dr[cols[j++]] = detail.typeid;
                dr[cols[j++]] = detail.itemid;
                dr[cols[j++]] = detail.IsCombined;
                dr[cols[j++]] = detail.goodsnumber;
                dr[cols[j++]] = detail.producedate ?? string.Empty;
                dr[cols[j++]] = detail.validdate ?? string.Empty;
                dr[cols[j++]] = detail.qty;
                dr[cols[j++]] = detail.price;
                dr[cols[j++]] = detail.total;
                dr[cols[j++]] = detail.UnitId;
                dr[cols[j++]] = detail.MUnitId;
                dr[cols[j++]] = detail.MQty;
                dr[cols[j++]] = detail.MUnitRate;
                dr[cols[j++]] = detail.MUnitMsg;
                dr[cols[j++]] = detail.MPrice;
                dr[cols[j++]] = detail.NUnitId;
                dr[cols[j++]] = detail.NUnitRate;
                dr[cols[j++]] = detail.NQty;
                dr[cols[j++]] = detail.NUnitMsg;
                dr[cols[j++]] = detail.Comment;
                dr[cols[j++]] = detail.InflowQty;
                dr[cols[j++]] = detail.DeliveryID;
                // The cost price is the unit price, and the cost total is price times qty; for
                // example, qty 4 at price 2.5 gives 10.
                dr[cols[j++]] = detail.price;
                dr[cols[j++]] = detail.price * detail.qty;
                dr[cols[j++]] = detail.handzerocost;
                // ShowOrder is set by name, after the positional values, and counts from 1 in
                // detail order, so the third detail gets 3.
                dr["ShowOrder"] = itemIndex++;
                dt.Rows.Add(dr);
            }
            try
            {
                dbHelper.AddParameter("@details", dt);
                // The whole table goes in as @details, so all detail rows are inserted by one
                // procedure call.
                dbHelper.ExecuteReturnValueProcedure("GP_InsertDeliveryCheckBillDT");
            }
            catch (Exception ex)
            {
                // Any failure is passed to CheckSystemExceptionError with the message asking the
                // user to confirm and retry.
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }

            // Attachment rows in the log and file tables that carry this bill's guid are given the
            // saved bill number.
            if (this.bill.billguid != "")
            {
                // 单据附件
                string billGuid = (this.bill.billguid ?? string.Empty).Replace("'", "''");
                dbHelper.ExecuteNonQuerySQL("UPDATE BillAttachFilesLog SET BillNumberID='" + this.bill.billnumberid + "' WHERE BillGuid='" + billGuid + "';"
                            + "UPDATE BillAttachFiles SET BillNumberID='" + this.bill.billnumberid + "' WHERE BillGuid='" + billGuid + "'");
            }
        }

        protected override void Auditing()
        {
            base.Auditing();

            // The code seed is saved only when BillCodeCreateTime is "2" and the bill's flag is 1.
            if (UserConfig.BillCodeCreateTime == "2" && this.bill.flag == 1)
            {
                this.utils.SaveSeed();
            }
        }

        protected override void CheckDetails()
        {
            base.CheckDetails();

            decimal totalQty = 0m;
            decimal totalMoney = 0m;
            decimal nTotalMoney = 0m;
            string strMoney = string.Empty;//总金额控制显示字符串
            string strPrice = string.Empty;
            if (!Limit.LIMIT_CHECKCOSTPRICE)
            {
                strMoney = "****";
                strPrice = "****";
            }

            // Switches for goods numbers, free items and cargo-space management are passed with
            // each detail, in that order.
            bool[] newcols = new bool[] {
                UserConfig.IfUseGoodsNumber,
                SysData.IsFreeItem,
                UserConfig.mngcargospace
            };

            for (int i = 0; i < this.bill.Details.Count; i++)
            {
                Detail detail = this.bill.Details[i];

                this.utils.CheckDeliveryBillDetailsKType(detail);
                // A detail without its own out or in warehouse is checked against the bill
                // header's out or in warehouse.
                this.utils.CheckDetailNewCol(
                    detail,
                    newcols,
                    new string[] {
                        string.IsNullOrEmpty(detail.ktypeid) ? this.bill.ktypeidout : detail.ktypeid,
                        string.IsNullOrEmpty(detail.ktypeid2) ? this.bill.ktypeidin : detail.ktypeid2
                    }); ;
                this.utils.CheckDetailsPType(detail);
                this.utils.CheckQty(detail);

                // totalMoney and ntotalmoney both sum the detail totals; for example, details with
                // qty 2 and 3 and totals 10 and 15 give totalQty 5 and 25 in both money fields.
                totalQty += detail.qty;
                totalMoney += detail.total;
                nTotalMoney += detail.total;
            }

            this.bill.Ext.totalQty = totalQty;
            this.bill.Ext.totalMoney = totalMoney;
            this.bill.ntotalmoney = nTotalMoney;
        }

        protected override string AutoCreateComment()
        {
            // Text is built only for the delivery bill type, from the first detail's name, the
            // in-warehouse name and efullname; all other types get an empty string.
            if (this.bill.BillType == BillType.DElIVERYBILL_VCHTYPE)
            {
                return String.Format("门店验收【{0}】等货到【{1}】：{2}", this.bill.Details[0].fullname, this.bill.kfullnamein, this.bill.efullname);
            }
            else
            {
                return string.Format("");
            }
        }
    }
}
