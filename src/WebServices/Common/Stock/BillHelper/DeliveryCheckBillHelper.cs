/*
 * Provides the delivery check bill's data operations to the goods-bill page: creating a blank
 * bill, saving through the delivery-check posting, and loading. The bill type and checkway given
 * at construction stay fixed for the life of the helper. Loading reads a delivery bill with its
 * details. When checkway is 1, it turns that bill into an unsaved check bill prefilled from the
 * remaining unchecked quantities.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Script;
using System.Data;
using Carpa.Comm;
using Carpa.Web.Ajax;
using CarpaServer.AC;
using CarpaServer.Utils;
using CarpaServer.Common;
using CarpaServer.Vch;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 配送验收单助手
    /// </summary>
    public class DeliveryCheckBillHelper : GoodsBillHelper
    {
        private BillType _billtype;
        private int _checkway;
        public DeliveryCheckBillHelper(DbHelper dbHelper, BillType billtype, int checkway)
            : base(dbHelper)
        {
            this._billtype = billtype;
            this._checkway = checkway;
        }
        /// <summary>
        /// 获得基础币别和基础外币汇率
        /// </summary>
        /// <returns></returns>
        private IHashObject GetSysBaseAccountCurrency()
        {
            IHashObject baseAccountCurrency = VoucherBillUtils.GetSysBaseAccountCurrency(this.dbHelper);
            return baseAccountCurrency;
        }

        public override IHashObject NewBill()
        {
            IHashObject AccountCurrency = VoucherBillUtils.GetSysBaseAccountCurrency(this.dbHelper);
            IHashObject bill = BillUtils.NewGoodsBill(dbHelper, (int)_billtype);
            // The system's base currency fields are copied onto the new bill before costsale is
            // set.
            AccountCurrency.CopyTo(bill);
            bill["costsale"] = 0;  //是否只允许介质进销存查看成本，采购入库转验收单源单切换需要重置该字段
            return bill;
        }

        /// <summary>
        /// 过帐单据
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public override IHashObjectList SaveBill(IHashObject bill)
        {
            PassVch vch = ObjFty.New<PassVch, PassVchDeliveryCheckBill>();
            // Saving goes through PassVchDeliveryCheckBill and returns its result list.
            return vch.Pass(bill);
        }

        /// <summary>
        /// 获取指定编号的单据
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        [WebMethod]
        public override IHashObject LoadBill(int billnumberId)
        {
            IHashObject bill = new HashObject();
            bill = BillUtils.LoadDeliveryBillIndex(dbHelper, billnumberId);
            // A missing delivery bill returns null before any details are loaded.
            if (bill == null)
                return null;

            bill["billincludefile"] = BillUtils.BillIsIncludeFile(billnumberId.ToString(), (int)_billtype);
            BillUtils.LoadDeliveryBillDetails(dbHelper, bill);
            HashObjectList details = (HashObjectList)bill["details"];
            // Without the cost-price right, the bill and each detail carry nocostlimit = true.
            if (!Limit.LIMIT_CHECKCOSTPRICE)
            {
                bill["nocostlimit"] = true;                
                for (int i = 0; i < details.Count; i++)
                {
                    details[i]["nocostlimit"] = true;
                }
            }

            if (_checkway == 1)
            {
                //直验
                //重置双计量值
                foreach (var detail in details)
                {
                    // Both mqty and hqty are reset to the unchecked quantity, and DeliveryID keeps
                    // the source detail's id.
                    detail["mqty"] = detail.GetValue<decimal>("mnotcheckqty", 0M).ToQtyDisplay();
                    detail["hqty"] = detail.GetValue<decimal>("mnotcheckqty", 0M).ToQtyDisplay();
                    detail["DeliveryID"] = detail["id"];
                    // qty is the unchecked quantity times the unit rate, and total is that new qty
                    // times price; for example, mnotcheckqty 3, munitrate 12 and price 2 give qty
                    // 36 and total 72. A missing rate counts as 1.
                    detail["qty"] = (detail.GetValue<decimal>("mnotcheckqty", 0M) * detail.GetValue<decimal>("munitrate", 1M)).ToQtyDisplay();
                    detail["total"] = (detail.GetValue<decimal>("qty", 0M) * detail.GetValue<decimal>("price", 1M)).ToTotalDiaplay();
                }

                // billnumberid -1 marks a new bill, while frombillnumberid keeps the source
                // delivery bill.
                bill["billnumberid"] = -1; //避免按ID错误索引
                bill["frombillnumberid"] = billnumberId;
                bill["billdate"] = System.DateTime.Now.ToString("yyyy-MM-dd");
                bill["billtype"] = (int)BillType.DElIVERYChECKBILL_VCHTYPE;

                //获取自动单号
                SelectETypeService eserv = new SelectETypeService();
                // The code is requested only after the date and type are set, because the whole
                // bill is passed in.
                bill["billcode"] = eserv.GetBillCode(bill);

                bill["comment"] = "";
                bill["explain"] = "";
            }

            return bill;
        }
    }
}
