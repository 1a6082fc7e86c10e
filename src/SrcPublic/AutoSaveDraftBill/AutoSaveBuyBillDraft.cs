/*
 * Saves a purchase bill as an auto-saved draft. saveBill first turns the incoming hash into a Bill
 * and lets PassVch_Helper derive account and index values. Then, inside one database transaction,
 * it writes the bill index, the MultAtype and MultLanvato rows, the detail rows built by
 * BillDetailSaveDT and any custom columns. The bill and helper are kept in instance fields, so
 * DealMulAccount works on them only after saveBill has filled them. Detail rows go to a stored
 * procedure as a single table-valued parameter.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;
using CarpaServer.Vch;
using CarpaServer.Common;

namespace CarpaServer.AutoSaveDraftBill
{
    /// <summary>
    /// Abstract base for saving purchase drafts. Subclasses call saveBill and share the bill and
    /// helper state it sets.
    /// </summary>
    public abstract class AutoSaveBuyBillDraft
    {
          /// <summary>
          /// Static field: one value shared by all instances, unlike the per-instance bill below.
          /// </summary>
          public static Bill passbill = null;
        /// <summary>
        /// Set by saveBill from the converted hash and null until then, so DealMulAccount needs
        /// saveBill to have run first.
        /// </summary>
        protected Bill bill = null;

        protected PassVch_Helper utils = null;

        /// <summary>
        /// 保存单据 单据数据转换为对象
        /// </summary>
        /// <param name="hashBill"></param>
        public void saveBill(IHashObject hashBill)
        {
            // Created outside the try so the finally block can dispose it whichever path the save
            // takes.
            DbHelper dbHelper = AppUtils.CreateDbHelper();  //获取后台SQL语句执行对象

            int billnumberid = 0;   //单据id
            try
            {
                // Conversion happens before the transaction starts, so bad input fails before any
                // database transaction is opened.
                bill = PassVch_Helper.Convert2Class(hashBill);    //单据对象信息

                utils = new PassVch_Helper(dbHelper, bill);     //创建保存类对象

                // Account data is converted first. The multbrand step runs only when the hash
                // carries that key, so bills without it skip ConvertLanvato.
                utils.ConvertAtype(hashBill, bill);
                if (hashBill.ContainsKey("multbrand")) utils.ConvertLanvato(hashBill, bill);
                // Index values are computed on the bill before anything is written, since
                // SaveBillIndex persists them.
                utils.BillIndexCalc();

                dbHelper.BeginTransaction();    //启动本次操作的数据库事务


                // The index is written before the detail rows, which later read bill.billnumberid
                // and bill.billguid. The new id comes back through the out parameter.
                AutoSaveBillIndex.SaveBillIndex(out billnumberid, dbHelper, bill);    //创建单据索引
                utils.SaveMultAtypeAutoBill();
                utils.SaveMultLanvatoAutoBill();

                BillDetailSaveDT(dbHelper, bill);// 创建单据明细

                // Custom header columns are saved, then custom detail columns; the argument order
                // differs between the two calls.
                AutoCustomData.CustomBillColumnsSaveAutoDraft(hashBill, dbHelper, bill);

                AutoCustomData.CustomBillDetailColumnsSaveAutoDraft(hashBill, bill, dbHelper);

                // Reached only if every write above succeeded. Any exception skips the commit and
                // goes straight to the finally block.
                dbHelper.CommitTransaction();           //提交本次保存操作的数据库事务
            }
            finally
            {
                if (dbHelper != null)
                    dbHelper.Dispose();
            }
        }

 

        /// <summary>
        /// Settles a gap between the extended total and the paid-in total by moving the whole
        /// difference onto the settlement account with the largest amount.
        /// </summary>
        public void DealMulAccount()
        {
            // Runs only when the foreign-currency totals already agree, at least one account
            // exists and the bill is not a transport bill.
            if (bill.Ext.totalMoney != bill.totalInMoney && bill.ntotalmoney == bill.ntotalinmoney && bill.MultAtype != null && bill.MultAtype.Count > 0 && bill.BillType != BillType.TRANSPORTBILL_VCHTYPE)
            {
                // index and t both start at 0, so if no account total is positive, the first
                // account takes the difference.
                int index = 0;
                decimal t = 0;
                for (int i = 0; i < bill.MultAtype.Count; i++)
                {
                    // The strict comparison keeps the earliest account on ties. Example: totals 30
                    // and 60, Ext.totalMoney 100 and totalInMoney 90 make index 1.
                    if (bill.MultAtype[i].total > t)
                    { t = bill.MultAtype[i].total; index = i; }
                }
                // Continuing the example, account 1 goes from 60 to 70 and totalInMoney becomes
                // 100, so the two totals then match.
                bill.MultAtype[index].total += (bill.Ext.totalMoney - bill.totalInMoney);
                bill.totalInMoney = bill.Ext.totalMoney;
            }
        }


        /// <summary>
        /// 创建单据明细
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="bill"></param>
        public void BillDetailSaveDT(DbHelper dbHelper, Bill bill)
        {
            CarpaServer.Vch.NewVch.Utils.StopWatchLog stopWatch = CarpaServer.Vch.NewVch.Utils.StopWatchLog.GetStopWatch(UserInfo.UserID);
            stopWatch.StartLap("BillDetailSaveDT[Before 'GP_InsertBuyBillDT']");

            // Column names must stay in the same order as the k++ assignments below. Inserting or
            // moving a name shifts every later value into the wrong column. The last four columns
            // are set by name.
            string[] fields = new string[] {
                    "BillGuid"
					,"BillNumberID"
					,"PTypeID"
					,"Qty"
					,"SalePrice"
					,"Discount"
					,"DiscountPrice"
					,"Jobno"
					,"Total"
					,"MakeDate"
					,"TaxPrice"
					,"TaxTotal"
					,"Comment"
					,"OrderID"
					,"intIsUnit2"
					,"Serial"
					,"GoodsNumber"
					,"ProduceDate"
					,"ValidDate"
					,"GoodsBTypeID"
					,"Tax"
					,"SaleTotal"
					,"KTypeID"
					,"STypeID"
					,"FromBillNumberID"
					,"FromBillID"
					,"TaxMoney"
					,"NSalePrice"
					,"NSaleTotal"
					,"NDiscountPrice"
					,"NTotal"
					,"NTaxPrice"
					,"NTaxTotal"
					,"NTaxMoney"
					,"CargoId"
					,"UnitId"
					,"NUnitId"
					,"NQty"
					,"UnitRate"
					,"NUnitMsg"
					,"MUnitId"
					,"MQty"
					,"MUnitRate"
					,"MUnitMsg"
					,"MSalePrice"
					,"MDiscountPrice"
					,"MTaxPrice"
					,"CurMSalePrice"
					,"CurMDiscountPrice"
					,"CurMTaxPrice"
					,"ItemId"
					,"IsCombined"
					,"CompleteQty"
					,"entryCode"
                    , "InvoiceQty"
					, "InvoiceMoney"
					, "NInvoiceMoney"
					,"IsGift"
					,"CompleteTotal"
					,"NCompleteTotal"
					,"LendBillID"
					,"LendBillNumberID"
					,"ID"
					,"ShowOrder"
					,"AskBillID"
					,"AskBillNumberID",
                    "PriceSource"
            };


            // Columns are added by name only, so each one is string-typed and values are converted
            // on assignment.
            DataTable dt = new DataTable();
            for (int i = 0; i < fields.Length; i++)
                dt.Columns.Add(fields[i]);
            // Display order starts at 1 and rises by one per detail, following bill.Details.
            // Example: three details get 1, 2 and 3.
            int ShowOrder = 1;

            foreach (Detail detail in bill.Details)
            {
                DataRow dr = dt.NewRow();
                int k = 0;
                dr[fields[k++]] = bill.billguid;
                dr[fields[k++]] = bill.billnumberid;
                dr[fields[k++]] = detail.typeid;
                dr[fields[k++]] = detail.qty;
                dr[fields[k++]] = detail.price;
                dr[fields[k++]] = detail.discount;
                dr[fields[k++]] = detail.discountprice;
                // Jobno is always written as an empty string.
                dr[fields[k++]] = string.Empty;
                // The Total column receives the discounted total, while SaleTotal further down
                // receives detail.total.
                dr[fields[k++]] = detail.discounttotal;
                dr[fields[k++]] = bill.billdate;
                dr[fields[k++]] = detail.taxprice;
                dr[fields[k++]] = detail.taxtotal;
                dr[fields[k++]] = detail.Base;
                dr[fields[k++]] = detail.orderid;
                dr[fields[k++]] = detail.isunittwo;
                // A serial is kept only for serial-tracked goods (ifserial "1") with a non-empty
                // serial. All other rows get an empty string.
                dr[fields[k++]] = (detail.ifserial == "1" && !string.IsNullOrEmpty(detail.serial)) ? detail.serial : string.Empty;
                dr[fields[k++]] = detail.goodsnumber;
                dr[fields[k++]] = detail.producedate;
                dr[fields[k++]] = detail.validdate;
                dr[fields[k++]] = detail.goodsbtypeid;
                dr[fields[k++]] = detail.tax;
                dr[fields[k++]] = detail.total;
                dr[fields[k++]] = detail.ktypeid;
                dr[fields[k++]] = bill.stypeid;
                dr[fields[k++]] = detail.frombillnumberid;
                dr[fields[k++]] = detail.frombillid;
                dr[fields[k++]] = detail.TaxMoney;
                dr[fields[k++]] = detail.NSalePrice;
                dr[fields[k++]] = detail.NSaleTotal;
                dr[fields[k++]] = detail.NDiscountPrice;
                dr[fields[k++]] = detail.NTotal;
                dr[fields[k++]] = detail.NTaxPrice;
                dr[fields[k++]] = detail.NTaxTotal;
                dr[fields[k++]] = detail.NTaxMoney;
                dr[fields[k++]] = detail.CargoId;
                dr[fields[k++]] = detail.UnitId;
                dr[fields[k++]] = detail.NUnitId;
                dr[fields[k++]] = detail.NQty;
                dr[fields[k++]] = detail.UnitRate;
                dr[fields[k++]] = detail.NUnitMsg;
                dr[fields[k++]] = detail.MUnitId;
                dr[fields[k++]] = detail.MQty;
                dr[fields[k++]] = detail.MUnitRate;
                dr[fields[k++]] = detail.MUnitMsg;
                dr[fields[k++]] = detail.MSalePrice;
                dr[fields[k++]] = detail.MDiscountPrice;
                dr[fields[k++]] = detail.MTaxPrice;
                dr[fields[k++]] = detail.CurMSalePrice;
                dr[fields[k++]] = detail.CurMDiscountPrice;
                dr[fields[k++]] = detail.CurMTaxPrice;
                dr[fields[k++]] = detail.ItemId;
                dr[fields[k++]] = detail.IsCombined;
                dr[fields[k++]] = detail.completeqty;
                dr[fields[k++]] = detail.entryCode;
                // Invoice quantity and amounts carry over only for opening bills or modified
                // audited bills; every other bill writes 0.
                dr[fields[k++]] = (bill.isini == 1 || bill.ModifyAuditBill == 1) ? detail.invoiceqty : 0;
                dr[fields[k++]] = (bill.isini == 1 || bill.ModifyAuditBill == 1) ? detail.invoicemoney : 0;
                dr[fields[k++]] = (bill.isini == 1 || bill.ModifyAuditBill == 1) ? detail.ninvoicemoney : 0;
                dr[fields[k++]] = detail.IsGift;
                dr[fields[k++]] = detail.CompleteTotal;
                dr[fields[k++]] = detail.NCompleteTotal;
                // Lend references are kept only when Islend is 1, otherwise 0.
                dr[fields[k++]] = (bill.Islend == 1 ? detail.LendBillID : 0);
                dr[fields[k++]] = (bill.Islend == 1 ? detail.LendBillNumberID : 0);
                dr[fields[k++]] = detail.ID;
                dr["ShowOrder"] = ShowOrder++;
                dr["AskBillID"] = detail.askbillid;
                dr["AskBillNumberID"] = detail.askbillnumberid;
                dr["PriceSource"] = detail.PriceSource;
                dt.Rows.Add(dr);
            }
            stopWatch.StopLap("BillDetailSaveDT[Before 'GP_InsertBuyBillAutoDraftDT']");
            stopWatch.StartLap("BillDetailSaveDT[GP_InsertBuyBillDT]");


            try
            {
                // The whole detail set goes to GP_InsertBuyBillAutoDraftDT as table parameter @tb
                // in one call, inside the transaction opened by saveBill.
                dbHelper.AddParameter("@tb", dt);
                 dbHelper.ExecuteNonQueryProcedure("GP_InsertBuyBillAutoDraftDT");
            }
            catch(Exception)
            {
                // Rethrows unchanged, so saveBill skips the commit.
                throw;
            }
        }
    }
}
