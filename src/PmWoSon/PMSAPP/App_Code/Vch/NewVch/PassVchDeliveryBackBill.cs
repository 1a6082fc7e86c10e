/*
 * Posting steps for the store delivery return bill, as overrides of PassVch hooks. CheckBillEnd
 * adds VIP card checks. CheckDetails validates each line, recomputes prices for second-unit lines
 * and stores the quantity and money totals on the bill. BillDetailSaveDT builds the detail table,
 * checking each return quantity against the original DeliveryBill row. It saves the table through
 * Gp_InsertDeliveryBackBillDT and then links uploaded attachments to the bill number. Auditing
 * adds the OM return-quantity update and a seed save, and AutoCreateComment builds the default
 * remark.
 */
using CarpaServer.Common;
using CarpaServer.Runtime;
using CarpaServer.TransData;
using CarpaServer.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace CarpaServer.Vch
{
    public class PassVchDeliveryBackBill : PassVch
    {
        /// <summary>
        /// Set by GetDetailDataTable and then read by index while rows are filled.
        /// </summary>
        private DataColumn[] ColumnDefinitions { get; set; }

        protected override void CheckBillEnd()
        {
            base.CheckBillEnd();
            utils.CheckVipCardNo();
            // The VIP charge check gets the bill's ntotalinmoney with false as its first argument.
            utils.CheckVipCz(false, bill.ntotalinmoney);
        }

        private static DataColumn[] GetColumnDefinitions()
        {
            // New DataColumn objects are made on each call because a DataColumn can belong to only
            // one DataTable. Reusing them in a second table would make AddRange throw.
            return new DataColumn[] { new DataColumn("ID") , new DataColumn("ShowOrder"), new DataColumn("BillNumberId"), new DataColumn("Serial"), 
                new DataColumn("outktypeid"), new DataColumn("outCargoID"),new DataColumn("inktypeid"), new DataColumn("inCargoID"), 
                new DataColumn("PtypeId"), new DataColumn("ItemID"), new DataColumn("IsCombined"), new DataColumn("GoodsNumber"),
                new DataColumn("ProduceDate"), new DataColumn("ValidDate"), new DataColumn("Qty"), new DataColumn("Price"), 
                new DataColumn("Total"), new DataColumn("UnitID"), new DataColumn("MUnitID"), new DataColumn("MQty"), 
                new DataColumn("MUnitRate"), new DataColumn("MUnitMsg"), new DataColumn("MPrice"), new DataColumn("NUnitID"), 
                new DataColumn("NUnitRate"), new DataColumn("NQty"), new DataColumn("NUnitMsg"), new DataColumn("Comment"), 
                new DataColumn("InflowQty"), new DataColumn("DeliveryID"), new DataColumn("GoodsCostPrice"),
                new DataColumn("GoodsCostTotal"), new DataColumn("HandZeroCost")
            };
        }

        protected override void BillDetailSaveDT()
        {
            try
            {
                dbHelper.AddParameter("@Details", GetDetailDataTable());
                dbHelper.ExecuteReturnValueProcedure("Gp_InsertDeliveryBackBillDT");
            }
            catch (Exception e)
            {
                // The exception's own message is shown as the error text.
                utils.CheckSystemExceptionError(true, e, e.Message);
            }
            // Attachments saved under the bill GUID are relinked to the bill number once details
            // are stored. Only an empty string skips this.
            if (bill.billguid != "")
            {
                dbHelper.AddParameter("@BillNumberID", Convert.ToString(bill.billnumberid));
                dbHelper.AddParameter("@BillGuid", bill.billguid);
                dbHelper.ExecuteNonQuerySQL("UPDATE BillAttachFilesLog SET BillNumberID=@BillNumberID" +
                    " WHERE BillGuid=@BillGuid;" + "UPDATE BillAttachFiles SET BillNumberID=@BillNumberID WHERE BillGuid=@BillGuid");
            }
        }

        private void CheckBillReation()
        {
            if (bill.isini == 1) return;
            if (bill.flag == 1) return;
            dbHelper.AddParameter("nBillID", bill.billnumberid);
            dbHelper.AddParameter("intBillType", bill.billtype);
            int result = dbHelper.ExecuteReturnValueProcedure("Gp_Auditing_Check");
            if (result == 0) return;
            VchUtils.CheckError(result == -4010, "该发出商品退货单关联的源单据不存在，请确认后重试！");
        }
        protected override void Save()
        {
            base.Save();
        }

        protected override void Auditing()
        {
            base.Auditing();
            // The OM return-quantity update runs when flag is 1 and the first detail line carries
            // an ombillid. Only that first line is tested.
            if (bill.flag == 1 && bill.Details[0].ombillid!=0)
            {
                utils.UpdateOMBackBillQty(bill.billnumberid);
            }
            // The code seed is saved only when BillCodeCreateTime is "2" and flag is 1.
            if (UserConfig.BillCodeCreateTime == "2" && bill.flag == 1)
            {
                utils.SaveSeed();
            }
        }

        protected override void CheckDetails()
        {
            base.CheckDetails();
            decimal totalQty = 0, totalMoney = 0, ntotalMoney = 0;
            string strHideMoneyText = string.Empty,
                strHideChangeText = string.Empty;
            if (!Limit.LIMIT_CHECKCOSTPRICE)
            {
                strHideMoneyText = "****";
                strHideChangeText = "****";
            }
            // Whether batch numbers, free items and cargo space are in use, passed together to
            // CheckDetailNewCol.
            bool[] isNeedGoodNumberItems = { UserConfig.IfUseGoodsNumber, SysData.IsFreeItem, UserConfig.mngcargospace };
            for (int i = 0; i < bill.Details.Count; i++)
            {
                Detail detail = bill.Details[i];
                utils.CheckDeliveryBillDetailsKType(detail);
                // A line with no own warehouse falls back to the bill's out-stock or in-stock
                // warehouse.
                utils.CheckDetailNewCol(detail, isNeedGoodNumberItems, (string.IsNullOrEmpty(detail.ktypeid) ? bill.ktypeidout : detail.ktypeid),
                    (string.IsNullOrEmpty(detail.ktypeid2) ? bill.ktypeidin : detail.ktypeid2));
                utils.CheckDetailsPType(detail);
                //检查货品数量，不合法将报错
                utils.CheckQty(detail);
                if (detail.isunittwo == 1 && detail.Ext.unitrate != 0)
                {
                    //计算单价和成本价
                    detail.price = (detail.total / detail.qty).ToPrice();
                    // For second-unit lines with a non-zero unit rate, price and cost price are
                    // recomputed from the totals. For example, total 100 and qty 8 give a price of
                    // 12.5 before ToPrice.
                    detail.costprice = (detail.costtotal / detail.qty).ToPrice();
                }
                if (Limit.LIMIT_CHECKCOSTPRICE)
                {
                    // Negative prices are rejected only for operators who have the cost-price
                    // permission.
                    VchUtils.CheckError(detail.price < 0, "单据第[{0}]行，商品单价不能为负数！", detail.__rowIndex + 1);
                }
                VchUtils.CheckError(detail.costprice.ToString() == "", "单据第[{0}]行，成本价不能为空！", detail.__rowIndex + 1);
                // 检查零库存
                if (bill.costsale == 0)
                {
                    // Zero-stock input limits apply only when costsale is 0.
                    utils.CheckGridZeroInputLimit(detail);
                }
                if (bill.BillType == BillType.STYPE_ALLOTOUT_VCHTYPE) // 调拨单可以输入负库存单据
                    utils.CheckSeriaDetails(detail, false, false);
                else
                    utils.CheckSeriaDetails(detail, true, false);

                // 设定进价用于打印
                if (paramBase.costing != "3")
                {
                    // Under costing "3", goodsnumberprice keeps its existing value.
                    detail.goodsnumberprice = detail.costprice;
                }

                // Confirmation prompts cover only rows whose index is above bill.checkindex. For
                // example, checkindex 2 checks rows 3 onward.
                if (bill.checkindex < i)
                {
                    string checkChild = "";
                    if (bill.costsale == 0)
                    {
                        checkChild = utils.CheckGridZero(detail);
                    }
                    VchUtils.CheckBillConfirm(checkChild != string.Empty, i,
                        "单据第{0}行商品【{1}】：\n\n{2}", detail.__rowIndex + 1,
                        detail.fullname, checkChild);
                }

                // 统计
                totalQty += detail.qty;
                totalMoney += detail.total;
                // ntotalMoney sums the same line totals as totalMoney, so the two end equal.
                ntotalMoney += detail.total;
            }
            bill.Ext.totalQty = totalQty;
            bill.Ext.totalMoney = totalMoney;
            bill.ntotalmoney = ntotalMoney;
        }

        private DataTable GetDetailDataTable()
        {
            DataTable dt = new DataTable();
            ColumnDefinitions = GetColumnDefinitions();
            dt.Columns.AddRange(ColumnDefinitions);
            // ShowOrder numbers rows from 1 in detail order.
            int index = 1;
            foreach (var detail in bill.Details)
            {
                #region 门店配送退货的判断
                if (bill.backflag != 1)
                {
                    // Checked only when backflag is not 1, QtySaleBack is on and the line points
                    // at a delivery row. The first query requires the original row to exist. The
                    // second requires Qty - CheckQty - backqty to be at least the return qty: with
                    // 10, 3 and 2, at most 5 may be returned.
                    if (paramBase.QtySaleBack && detail.DeliveryID > 0)
                    {
                        string sql = "SELECT Qty FROM DeliveryBill WHERE ID=@oldId";
                        dbHelper.AddParameter("@oldId", detail.DeliveryID);
                        var checkResult = dbHelper.SelectFirstRow(sql);
                        VchUtils.CheckError(checkResult == null, "查询门店配送单原始单据时出错！");
                        var oldQy = Convert.ToInt32(checkResult["qty"]);
                        sql = string.Format(@"SELECT ISNULL(Qty,0) AS Qty FROM DeliveryBill WHERE  
                    ID=@oldId AND (ISNULL(Qty,0)-ISNULL(CheckQty,0)-ISNULL(backqty,0))>=@qty");
                        dbHelper.AddParameter("@oldid", detail.DeliveryID);
                        dbHelper.AddParameter("@qty", detail.qty);
                        VchUtils.CheckError(dbHelper.SelectFirstRow(sql) == null, @"门店配送退货单的商品数量不能大于原门店配送单的商品配送数量！");
                    }
                }
                #endregion

                // n starts at 2 because ID and ShowOrder are set by name. The rest follow
                // GetColumnDefinitions order, so both lists must stay aligned.
                int n = 2;
                DataRow dr = dt.NewRow();
                 dr["ID"] = detail.ID;
                dr["ShowOrder"] = index++;
                dr[ColumnDefinitions[n++]] = bill.billnumberid;
                dr[ColumnDefinitions[n++]] = detail.serial;
                dr[ColumnDefinitions[n++]] = detail.ktypeid;
                dr[ColumnDefinitions[n++]] = detail.OutCargoId;
                dr[ColumnDefinitions[n++]] = detail.ktypeid2;
                dr[ColumnDefinitions[n++]] = detail.InCargoId;
                dr[ColumnDefinitions[n++]] = detail.typeid;
                dr[ColumnDefinitions[n++]] = detail.ItemId;
                dr[ColumnDefinitions[n++]] = detail.IsCombined;
                dr[ColumnDefinitions[n++]] = detail.goodsnumber;
                dr[ColumnDefinitions[n++]] = detail.producedate ?? string.Empty;
                dr[ColumnDefinitions[n++]] = detail.validdate ?? string.Empty;
                dr[ColumnDefinitions[n++]] = detail.qty;
                dr[ColumnDefinitions[n++]] = detail.price;
                dr[ColumnDefinitions[n++]] = detail.total;
                dr[ColumnDefinitions[n++]] = detail.UnitId;
                // An MUnitId of 0 is stored as 1.
                dr[ColumnDefinitions[n++]] = (detail.MUnitId == 0 ? 1 : detail.MUnitId);
                dr[ColumnDefinitions[n++]] = detail.MQty;
                dr[ColumnDefinitions[n++]] = detail.MUnitRate;
                dr[ColumnDefinitions[n++]] = detail.MUnitMsg;
                dr[ColumnDefinitions[n++]] = detail.MPrice;
                dr[ColumnDefinitions[n++]] = detail.NUnitId;
                dr[ColumnDefinitions[n++]] = detail.NUnitRate;
                dr[ColumnDefinitions[n++]] = detail.NQty;
                dr[ColumnDefinitions[n++]] = detail.NUnitMsg;
                dr[ColumnDefinitions[n++]] = detail.Base; //备注
                dr[ColumnDefinitions[n++]] = detail.qty; //门店配送退货的配送数量
                dr[ColumnDefinitions[n++]] = detail.DeliveryID; //门店配送退货的配送单ID
                dr[ColumnDefinitions[n++]] = detail.GoodsCostPrice; //成本价
                // Cost total is derived here, for example 2.5 × 4 gives 10.
                dr[ColumnDefinitions[n++]] = (detail.GoodsCostPrice * detail.qty); //成本额
                dr[ColumnDefinitions[n++]] = detail.handzerocost;

                dt.Rows.Add(dr);
            }
            return dt;
        }
        protected override void CheckBillIndex()
        {
            base.CheckBillIndex();
        }

        protected override string AutoCreateComment()
        {
            // Only the delivery-return bill type gets a remark built from the first line's name,
            // the in-stock warehouse and the employee. Any other type gets an empty string.
            if (bill.BillType == BillType.DElIVERYBACKBILL_VCHTYPE)
            {
                return string.Format(@"门店配送退货【{0}】等货到【{1}】：{2}", bill.Details[0].fullname, bill.kfullnamein, bill.efullname);
            }

            return string.Format(@"");
        }
    }
}
