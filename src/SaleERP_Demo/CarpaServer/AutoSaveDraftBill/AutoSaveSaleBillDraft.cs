/*
 * Saves a bill, given as a hash object, into draft storage inside one database transaction.
 * saveBill converts the hash into a Bill and a PassVch_Helper and stores both in instance fields
 * that the helper calls read. The index is calculated before the transaction; inside it the index,
 * account lines, brand lines, coupons, detail rows and custom columns are written, in that order,
 * before the commit. BillDetailSaveDT flattens the detail lines into a DataTable and passes it to
 * a stored procedure in one call.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch;
using Carpa.Web.Script.Reading;
using CarpaServer.Vch.Kit;
using CarpaServer.Common;
using CarpaServer.Service;
using CarpaServer.Service.Suppliers;
using CarpaServer.Service.Goods;
using CarpaServer.Service.Vch;
using Carpa.Web.Script.JSON;
using CarpaServer.Cache.Nosql;
using CarpaServer.Protocol.Message;
using CarpaServer.Service.BuyBills;
using CarpaServer.Vch.NewVch;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.Service.RetailBills;
using CarpaServer.Service.Reports;
using CarpaServer.Print;
using CustomData = CarpaServer.AutoSaveDraftBill;
namespace CarpaServer.AutoSaveDraftBill
{
    public abstract class AutoSaveSaleBillDraft
    {

        public void saveBill(IHashObject hashBill)
        {

            int intError_ID = 0;

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // bill and utils are overwritten on every call, so one instance should not run two
                // saves at once.
                bill = CarpaServer.Vch.PassVch_Helper.Convert2Class(hashBill);
                utils = new PassVch_Helper(dbHelper, bill);

                utils.ConvertAtype(hashBill, bill);
                // The brand conversion only runs when the hash carries a multbrand key.
                if (hashBill.ContainsKey("multbrand"))
                {
                    utils.ConvertLanvato(hashBill, bill);
                }


                // The index is calculated outside the transaction, before anything is written.
                utils.BillIndexCalc();
                dbHelper.BeginTransaction();
                // The index is written first; intError_ID receives its out value.
                AutoSaveBillIndex.SaveBillIndex(out intError_ID, dbHelper, bill);

                utils.SaveMultAtypeAutoBill();
                utils.SaveMultLanvatoAutoBill();
                utils.SaveCouponInfoAutoDraft();
                // The detail rows are written after the index and the account, brand and coupon
                // parts, and before the custom column data.
                BillDetailSaveDT(dbHelper, bill);

                CustomData.AutoCustomData.CustomBillColumnsSaveAutoDraft(hashBill,dbHelper, bill);
                CustomData.AutoCustomData.CustomBillDetailColumnsSaveAutoDraft(hashBill, bill, dbHelper);

                // Everything from the index to the custom columns is committed together.
                dbHelper.CommitTransaction();
            }
        }

        protected void BillDetailSaveDT(DbHelper dbHelper, Bill bill)
        {

            CarpaServer.Vch.NewVch.Utils.StopWatchLog LockTime = CarpaServer.Vch.NewVch.Utils.StopWatchLog.GetStopWatch(UserInfo.UserID);
            LockTime.StartLap("BillDetailSaveDT().[Gp_InsertSaleBillDT]");

            // Up to LendBillNumberID, values are filled by position through i++. Adding, removing
            // or reordering a name before that point shifts every later value into the wrong
            // column.
            string[] FieldArray = new string[]
			{  
				"BillGuid","BillNumberID","PTypeID","Qty","SalePrice","Discount","DiscountPrice","Jobnumber","Total","OutFactoryDate","TaxPrice",
				"TaxTotal","Comment","OrderID","intisUnitTow","Serial","InputCostPrice","GoodsNumber","ProduceDate","ValidDate","GoodsBTypeID",
                "GoodsCostPrice","HandZeroCost","Tax","SaleTotal","KTypeID","STypeID","TaxMoney","NSalePrice","NSaleTotal","NDiscountPrice","NTotal",
                "NTaxPrice","NTaxTotal","NTaxMoney","CargoId","UnitId","NUnitId","NQty","UnitRate","NUnitMsg","MUnitId","MQty","MUnitRate","MUnitMsg",
                "MSalePrice","MDiscountPrice","MTaxPrice","CurMSalePrice","CurMDiscountPrice","CurMTaxPrice","ItemId","IsCombined",
                "completeqty","completetotal","ncompletetotal","entryCode", "InvoiceQty","InvoiceMoney","NInvoiceMoney","PriceSource","IsGift",
                "BeforePromoID","ReferPrice","PriceStyle","PromoType","OMBillID","LendBillID","LendBillNumberID","ID","ShowOrder","DiyID",
                "iscombination","combinationptypeid","pindexid","ETypeID",
                "PromonIds", "CouponCode","IsPromotion", "IsVipPoint",
                "PriceDetailId","PriceRuleId"
			};
            DataTable BillDetailDT = new DataTable();

            foreach (string FieldName in FieldArray)
            {
                // Columns are added with no type, so each one is a string column and values are
                // stored as their text form.
                BillDetailDT.Columns.Add(FieldName);
            }

            int ShowOrder = 1;
            foreach (Detail detail in bill.Details)
            {

                int i = 0;
                DataRow row = BillDetailDT.NewRow();
                row[FieldArray[i++]] = bill.billguid;
                row[FieldArray[i++]] = bill.billnumberid;
                row[FieldArray[i++]] = detail.typeid;
                row[FieldArray[i++]] = detail.qty;
                row[FieldArray[i++]] = detail.price;
                row[FieldArray[i++]] = detail.discount;
                row[FieldArray[i++]] = detail.discountprice;
                // Jobnumber is always empty, and the OutFactoryDate column takes the bill date.
                row[FieldArray[i++]] = string.Empty;
                row[FieldArray[i++]] = detail.discounttotal;
                row[FieldArray[i++]] = bill.billdate;
                row[FieldArray[i++]] = detail.taxprice;
                row[FieldArray[i++]] = detail.taxtotal;
                // The Comment column takes detail.Base.
                row[FieldArray[i++]] = detail.Base;
                row[FieldArray[i++]] = detail.orderid;
                row[FieldArray[i++]] = detail.isunittwo;
                // A serial is kept only when ifserial is "1" and the serial is non-empty;
                // otherwise the column gets an empty string.
                row[FieldArray[i++]] = detail.ifserial == "1" && !string.IsNullOrEmpty(detail.serial) ? detail.serial : string.Empty;
                // The input cost price is written only when bill.flag is 1, otherwise 0.
                row[FieldArray[i++]] = bill.flag == 1 ? detail.inputcostprice : 0;
                row[FieldArray[i++]] = detail.goodsnumber;
                row[FieldArray[i++]] = detail.producedate;
                row[FieldArray[i++]] = detail.validdate;
                row[FieldArray[i++]] = detail.goodsbtypeid;
                row[FieldArray[i++]] = detail.goodsnumberprice;
                row[FieldArray[i++]] = detail.handzerocost;
                row[FieldArray[i++]] = detail.tax;
                row[FieldArray[i++]] = detail.total;
                row[FieldArray[i++]] = detail.ktypeid;
                row[FieldArray[i++]] = bill.stypeid;
                row[FieldArray[i++]] = detail.TaxMoney;
                row[FieldArray[i++]] = detail.NSalePrice;
                row[FieldArray[i++]] = detail.NSaleTotal;
                row[FieldArray[i++]] = detail.NDiscountPrice;
                row[FieldArray[i++]] = detail.NTotal;
                row[FieldArray[i++]] = detail.NTaxPrice;
                row[FieldArray[i++]] = detail.NTaxTotal;
                row[FieldArray[i++]] = detail.NTaxMoney;
                row[FieldArray[i++]] = detail.CargoId;
                row[FieldArray[i++]] = detail.UnitId;
                row[FieldArray[i++]] = detail.NUnitId;
                row[FieldArray[i++]] = detail.NQty;
                row[FieldArray[i++]] = detail.UnitRate;
                row[FieldArray[i++]] = detail.NUnitMsg;
                row[FieldArray[i++]] = detail.MUnitId;
                row[FieldArray[i++]] = detail.MQty;
                row[FieldArray[i++]] = detail.MUnitRate;
                row[FieldArray[i++]] = detail.MUnitMsg;
                row[FieldArray[i++]] = detail.MSalePrice;
                row[FieldArray[i++]] = detail.MDiscountPrice;
                row[FieldArray[i++]] = detail.MTaxPrice;
                row[FieldArray[i++]] = detail.CurMSalePrice;
                row[FieldArray[i++]] = detail.CurMDiscountPrice;
                row[FieldArray[i++]] = detail.CurMTaxPrice;
                row[FieldArray[i++]] = detail.ItemId;
                row[FieldArray[i++]] = detail.IsCombined;
                row[FieldArray[i++]] = detail.completeqty;
                row[FieldArray[i++]] = detail.CompleteTotal;
                row[FieldArray[i++]] = detail.NCompleteTotal;
                row[FieldArray[i++]] = detail.entryCode;
                // The three invoice values are copied only for an isini bill or when
                // ModifyAuditBill is 1; otherwise each column gets 0.
                row[FieldArray[i++]] = (bill.isini == 1 || bill.ModifyAuditBill == 1) ? detail.invoiceqty : 0;
                row[FieldArray[i++]] = (bill.isini == 1 || bill.ModifyAuditBill == 1) ? detail.invoicemoney : 0;
                row[FieldArray[i++]] = (bill.isini == 1 || bill.ModifyAuditBill == 1) ? detail.ninvoicemoney : 0;
                row[FieldArray[i++]] = detail.PriceSource;
                row[FieldArray[i++]] = detail.IsGift;
                row[FieldArray[i++]] = detail.BeforePromoID;
                row[FieldArray[i++]] = detail.ReferPrice;
                row[FieldArray[i++]] = detail.PriceStyle;
                row[FieldArray[i++]] = detail.PromoType;
                row[FieldArray[i++]] = detail.ombillid;
                // The lend bill id and number are kept only when Islend is 1, otherwise 0.
                row[FieldArray[i++]] = bill.Islend == 1 ? detail.LendBillID : 0;
                row[FieldArray[i++]] = bill.Islend == 1 ? detail.LendBillNumberID : 0;
                // From here columns are set by name. DataTable name lookup ignores case when there
                // is no exact match, so diyid and couponcode reach DiyID and CouponCode.
                row["ID"] = detail.ID;
                row["ShowOrder"] = ShowOrder++;
                row["diyid"] = detail.diyid;
                // Combination fields are fixed: iscombination is 0, and combinationptypeid and
                // pindexid are null.
                row["iscombination"] = 0;
                row["combinationptypeid"] = null;
                row["pindexid"] = null;
                // A null employee id is stored as an empty string.
                row["ETypeID"] = detail.eTypeId ?? string.Empty;
                row["PromonIds"] = detail.promonids;
                row["couponcode"] = detail.couponcode;
                row["IsPromotion"] = detail.IsPromotion;
                row["IsVipPoint"] = detail.IsVipPoint;
                row["PriceDetailId"] = detail.PriceDetailId;
                row["PriceRuleId"] = detail.PriceRuleId;

                BillDetailDT.Rows.Add(row);
            }
            try
            {
                // The whole table goes to the procedure in a single call, not one call per row.
                dbHelper.AddParameter("@details", BillDetailDT);
                dbHelper.ExecuteReturnValueProcedure("Gp_InsertSaleBillAutoDraftDT");
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Set by saveBill on each call and read by the helper calls made during that save.
        /// </summary>
        protected Bill bill = null;
        protected PassVch_Helper utils = null;

        /// <summary>
        /// Static, so one value is shared by every instance and thread.
        /// </summary>
        public static Bill passbill = null;

    }
}
