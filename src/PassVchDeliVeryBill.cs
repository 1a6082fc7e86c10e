/*
 * Handles goods delivery bills that move stock from an out warehouse to an in warehouse, by
 * overriding validation, save and audit hooks of PassVch. CheckBillIndex rejects a bill whose two
 * warehouses match, and CheckDetails checks every row, fills in missing price and cost values
 * (through GetCost when needed) and writes the bill's quantity and money totals. The price and
 * cost fields that CheckDetails fills in are among those BillDetailSaveDT copies into a DataTable,
 * which it passes to a stored procedure before relinking attachments to the bill number. Save
 * clears the alert days, Auditing may generate the bill code seed, and AutoCreateComment builds a
 * summary text.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.Utils;
using Carpa.Web.Ajax;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.Services;
using Carpa.Web;
using System.Web.Configuration;

namespace CarpaServer.Vch
{
    #region 配送单类
    /// <summary>
    /// 商品配送单-入账及存储过程处理类
    /// </summary>
    public class PassVchDeliVeryBill : PassVch
    {
        #region 单据明细的保存
        /// <summary>
        /// 保存表体,TableAdapter方式
        /// </summary>
        protected override void BillDetailSaveDT()
        {
            //明细表中需要更新的字段
            string[] schemaArray = { "BillNumberId", "Serial", "ktypeidout", "CargoIDout", "ktypeidin", "CargoIDin", 
                                     "PtypeId", "ItemID", "IsCombined" , "GoodsNumber", "ProduceDate", "ValidDate", 
                                     "Qty", "Price", "Total" , "UnitID", "MUnitID", "MQty",
                                     "MUnitRate", "MUnitMsg", "MPrice", "NUnitID", "NUnitRate", "NQty", "NUnitMsg","Comment",
                                     "PickedQty","CheckQty","UnfinishedQty","DeliveryApplyBillId","GoodsCostPrice","GoodsCostTotal",
                                     "HandZeroCost","InputCostPrice","ShowOrder","ID"
            };

            //定义一个只有架构的列表
            DataTable details = new DataTable();
            // Adding columns by name only gives each one the default string type, so every value
            // below is stored as text in the table.
            foreach (string schema in schemaArray)
            {
                details.Columns.Add(schema);
            }

            int count = 1;

            string costing = dbHelper.ExecuteScalerSQL("SELECT SubValue FROM dbo.sysdata WHERE SubName='costing'").ToString();
            // Each value is placed by position through i, so the order of these assignments must
            // match schemaArray exactly; ShowOrder and ID are set by name because they are the
            // last two entries.
            foreach (Detail item in bill.Details)
            {
                int i = 0;
                DataRow row = details.NewRow();
                row[schemaArray[i++]] = bill.billnumberid;
                row[schemaArray[i++]] = item.serial;
                row[schemaArray[i++]] = item.ktypeid;
                row[schemaArray[i++]] = item.OutCargoId;
                row[schemaArray[i++]] = item.ktypeid2;
                row[schemaArray[i++]] = item.InCargoId;
                row[schemaArray[i++]] = item.typeid;
                row[schemaArray[i++]] = item.itemid;
                // Stores 1 when iscombined is "true" in any letter case or "1", and 0 for any
                // other text.
                row[schemaArray[i++]] = (item.iscombined.ToLower() == "true" || item.iscombined == "1") ? 1 : 0;
                row[schemaArray[i++]] = item.goodsnumber;
                row[schemaArray[i++]] = item.producedate ?? string.Empty;
                row[schemaArray[i++]] = item.validdate ?? string.Empty;
                row[schemaArray[i++]] = item.qty;
                row[schemaArray[i++]] = item.price;
                row[schemaArray[i++]] = item.total;
                row[schemaArray[i++]] = item.UnitId;
                row[schemaArray[i++]] = item.MUnitId;
                row[schemaArray[i++]] = item.MQty;
                row[schemaArray[i++]] = item.MUnitRate;
                row[schemaArray[i++]] = item.MUnitMsg;
                row[schemaArray[i++]] = item.MPrice;
                row[schemaArray[i++]] = item.NUnitId;
                row[schemaArray[i++]] = item.UnitRate;
                row[schemaArray[i++]] = item.NQty;
                row[schemaArray[i++]] = item.NUnitMsg;
                // The Comment column takes item.Base.
                row[schemaArray[i++]] = item.Base;
                row[schemaArray[i++]] = item.PickedQty;
                row[schemaArray[i++]] = item.CheckQty;
                // A row with no unfinished quantity is saved with its full quantity as unfinished;
                // for example, qty 10 with UnfinishedQty 0 stores 10.
                row[schemaArray[i++]] = item.UnfinishedQty == 0 ? item.qty : item.UnfinishedQty;
                row[schemaArray[i++]] = item.DeliveryApplyBillId;
                row[schemaArray[i++]] = item.GoodsCostPrice;
                row[schemaArray[i++]] = item.goodscosttotal;
                row[schemaArray[i++]] = item.handzerocost;
                // The input cost price is kept only when bill.flag is 1; otherwise 0 is stored.
                row[schemaArray[i++]] = bill.flag == 1 ? item.inputcostprice : 0;
                // ShowOrder numbers the rows 1, 2, 3 … in the order of bill.Details.
                row["ShowOrder"] = count++;
                row["ID"] = item.ID;
                details.Rows.Add(row);
            }
            try
            {
                dbHelper.AddParameter("@details", details);
                dbHelper.ExecuteReturnValueProcedure("GP_InsertDeliVeryBillDT");
            }
            catch (Exception ex)
            {
                // Any failure of the insert procedure is handed to CheckSystemExceptionError
                // together with the user message.
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }

            // When the bill has a GUID, attachment rows and their log rows stored under that GUID
            // are given the bill's numeric id, so they can be found by bill number.
            if (bill.billguid != "")
            {
                dbHelper.AddParameter("@billNumberId", bill.billnumberid);
                dbHelper.AddParameter("@billGuid", bill.billguid);
                dbHelper.ExecuteNonQuerySQL("UPDATE BillAttachFilesLog SET BillNumberID=@billNumberId"
                        + " WHERE BillGuid=@billGuid"
                        + ";UPDATE BillAttachFiles SET BillNumberID=@billNumberId"
                        + " WHERE BillGuid=@billGuid");
            }
        }
        #endregion

        #region 存储方法
        protected override void Save()
        {
            // Resets the alert days to 0 before the base save runs.
            bill.alertday = 0;
            base.Save();
        }
        #endregion

        #region 校验逻辑相关
        protected override void CheckBillIndex()
        {
            base.CheckBillIndex();
            // A delivery must move goods between two different warehouses.
            VchUtils.CheckError(bill.ktypeidout == bill.ktypeidin, "出货仓库和入货仓库不能相同！");
        }

        protected override void CheckDetails()
        {
            base.CheckDetails();
            decimal totalQty = 0;
            decimal totalMoney = 0;
            decimal ntotalMoney = 0;
            string savePrice = string.Empty;
            string saveTotal = string.Empty;
            if (!Limit.LIMIT_CHECKCOSTPRICE)
            {
                savePrice = "****";
                saveTotal = "****";
            }

            // Flag order matters: index 0 is the goods number switch (also passed to
            // CheckGoodNumber), then the free item switch, then the cargo space switch.
            bool[] ifUsenewCols = new bool[] { UserConfig.IfUseGoodsNumber, SysData.IsFreeItem, UserConfig.mngcargospace };
            for (int i = 0; i < bill.Details.Count; i++)
            {
                Detail detail = bill.Details[i];

                //校验分仓和主仓
                utils.CheckDeliveryBillDetailsKType(detail);

                //校验商品编码
                utils.CheckGoodNumber(detail, ifUsenewCols[0]);

                //校验自由项
                utils.CheckDetailNewCol(detail, ifUsenewCols, new string[] { string.IsNullOrEmpty(detail.ktypeid) ? bill.ktypeidout : detail.ktypeid, string.IsNullOrEmpty(detail.ktypeid2) ? bill.ktypeidin : detail.ktypeid2 });

                //检查商品 停用，商品为非独立核算
                utils.CheckDetailsPType(detail);

                //校验单据状态
                utils.CheckBillState(detail);

                //校验数量
                utils.CheckQty(detail);

                //双计量单位换算
                if (detail.isunittwo == 1 && detail.Ext.unitrate != 0)
                {
                    detail.price = (detail.total / detail.qty).ToPrice();
                    detail.costprice = (detail.costtotal / detail.qty).ToPrice();
                }

                // The price checks run only when the user may see cost prices.
                if (Limit.LIMIT_CHECKCOSTPRICE)
                {
                    VchUtils.CheckError(detail.price < 0, "单据第[{0}]行，商品单价不能为负数！", detail.__rowIndex + 1);

                    // The check fails when qty × price differs from total by more than 5%; for
                    // example, qty 10 at 9.4 gives 94 against a total of 100, a 6% gap. Rows with
                    // a total of 0 skip it.
                    decimal tmptotal = (detail.qty * detail.price).ToTotal();
                    VchUtils.CheckError(detail.total != 0 && Math.Abs(tmptotal / detail.total - 1) > 0.05m, "单据第[{0}]行的商品，（数量×单价）与金额相差大于5％，请确认后重试！", detail.__rowIndex + 1);
                }

                // Zero cost price is rejected, because new decimal() is 0.
                VchUtils.CheckError(detail.costprice == new decimal(), "单据第[{0}]行，成本价不能为空！", detail.__rowIndex + 1);

                //检查负库存
                if (bill.costsale == 0)//无出货成本的时候才检查负库存
                {
                    utils.CheckGridZeroInputLimit(detail);
                }

                //校验序列号
                utils.CheckSeriaDetails(detail);

                // Allot-out bills check the goods number again with the switch passed as false.
                if (bill.BillType == BillType.STYPE_ALLOTOUT_VCHTYPE)//配货单检查商品编码必录
                {
                    utils.CheckGoodNumber(detail, false);
                }

                //成本算法不是3时，批次价取成本价
                if (paramBase.costing != "3")
                {
                    detail.goodsnumberprice = detail.costprice;
                }

                //检查第一次修改的负库存
                if (bill.checkindex < i)
                {
                    string tmpError = "";
                    if (bill.costsale == 0)//无出货成本的时候才检查负库存
                    {
                        tmpError = utils.CheckGridZero(detail);
                    }
                    VchUtils.CheckBillConfirm(tmpError != string.Empty, i, "单据第" + (detail.__rowIndex + 1).ToString() + "行商品【" + detail.fullname + "】：\n\n" + tmpError);
                }

                string costing = dbHelper.ExecuteScalerSQL("SELECT SubValue FROM dbo.sysdata WHERE SubName='costing'"
                        ).ToString();
                totalQty += detail.qty;
                //单价和金额都为0时，取录入成本价或成本价
                if (detail.price == new decimal(0) && detail.total == new decimal(0) && bill.costsale == 1)
                {
                    // With bill.flag 1 and an input cost price, that price sets both sale and cost
                    // fields; for example, 5 × qty 4 gives a total of 20.
                    if (detail.inputcostprice != new decimal(0) && bill.flag == 1)
                    {
                        detail.price = detail.inputcostprice;
                        detail.total = detail.price * detail.qty;
                        detail.GoodsCostPrice = detail.price;
                        detail.goodscosttotal = detail.total;
                    }
                    else
                    {
                        // GetCost also stores its result in GoodsNumberPrice, which the next line
                        // multiplies by qty to get the total.
                        detail.price = SysData.Costing == 3 ? detail.goodsnumberprice : GetCost(dbHelper, costing, detail);
                        detail.total = detail.GoodsNumberPrice * detail.qty;
                    }
                    if (detail.MPrice == new decimal(0))
                    {
                        // A zero MPrice takes the newly set price.
                        detail.MPrice = detail.price;
                    }
                }

                // If either cost field is zero, both are recomputed the same way as the price
                // above.
                if (detail.GoodsCostPrice == new decimal(0) || detail.goodscosttotal == new decimal(0))
                {
                    detail.GoodsCostPrice = SysData.Costing == 3 ? detail.goodsnumberprice : GetCost(dbHelper, costing, detail);
                    detail.goodscosttotal = detail.GoodsNumberPrice * detail.qty;
                }

                totalMoney += detail.total;
                // The foreign-currency total uses the same row total as totalMoney.
                ntotalMoney += detail.total;    //不用原币，原币完全是主表原货币类型
            }

            // Totals are written back only after every row has passed its checks.
            bill.Ext.totalQty = totalQty;
            bill.Ext.totalMoney = totalMoney;
            bill.ntotalmoney = ntotalMoney;
        }
        #endregion

        #region 审核
        protected override void Auditing()
        {
            base.Auditing();

            //当设置了“横单序号产生方式”为“审核时产生”时，才需要此判断，进行生成序号
            if (UserConfig.BillCodeCreateTime == "2" && bill.flag == 1)
            {
                // Runs after base.Auditing, and only for bills with flag 1.
                utils.SaveSeed();
            }
        }

        protected override string AutoCreateComment()
        {
            // The delivery summary reads Details[0], so it needs at least one row; it names that
            // goods item, the in warehouse and efullname.
            if (bill.BillType == BillType.DElIVERYBILL_VCHTYPE)
            {
                return string.Format("门店配送【{0}】等货到【{1}】：{2}", bill.Details[0].fullname, bill.kfullnamein, bill.efullname);
            }
            else
            {
                // All other bill types get an empty comment.
                return string.Format("");
            }
        }
        #endregion

        #region 取成本价
        /// <summary>
        /// Asks Web_CalculateCostPrice for the unit cost of the row's goods in the row's out
        /// warehouse (ktypeid) for its quantity and costing method. It returns the value and also
        /// stores it in details.GoodsNumberPrice.
        /// </summary>
        private decimal GetCost(DbHelper dbHelper, string costing, Detail details)
        {
            dbHelper.AddParameter("chvPtypeId", details.typeid);
            dbHelper.AddParameter("chvKtypeId", details.ktypeid);
            dbHelper.AddParameter("decQty", details.qty);
            dbHelper.AddParameter("intCosting", costing);

            IHashObjectList hoList = dbHelper.ProcedureSelect("Web_CalculateCostPrice");
            if (hoList.Count == 0)
            {
                // With no result row, the cost is 0.
                details.GoodsNumberPrice = 0;
            }
            else
            {
                details.GoodsNumberPrice = Convert.ToDecimal(hoList[0]["costprice"]);
                if (details.isunittwo == 1)
                {
                    // For dual-unit rows the unit cost is scaled by UnitRate and rounded to 4
                    // places; for example, 2.5 × 12 gives 30.
                    details.GoodsNumberPrice = AppUtils.Round(details.GoodsNumberPrice * details.UnitRate, 4);
                }
            }
            // A negative cost is clamped to 0.
            if (details.GoodsNumberPrice < 0)
            {
                details.GoodsNumberPrice = 0;
            }
            return details.GoodsNumberPrice;
        }
        #endregion
    }
    #endregion
}
