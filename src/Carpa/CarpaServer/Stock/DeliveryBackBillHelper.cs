/*
 * Creates, loads and saves bills of the delivery-back type on top of GoodsBillHelper. NewBill
 * merges base-currency defaults into a fresh goods bill. SaveBill passes the bill to a PassVch
 * object. LoadBill reads a delivery bill's index and details. When checkway is 1 it turns that
 * bill into a new bill of type 328 linked to the source: quantities are taken from the
 * not-yet-checked amount, and the in and out warehouse and cargo fields are exchanged in each
 * detail and in the header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.Vch;
using CarpaServer.Common;
using CarpaServer.Utils;
using CarpaServer.Service;
using CarpaServer.Vch;
using CarpaServer.AC;

namespace CarpaServer.Stock
{
    public class DeliveryBackBillHelper : GoodsBillHelper
    {
        /// <summary>
        /// Set once in the constructor. A value of 1 makes LoadBill return the derived bill; any
        /// other value returns the loaded bill unchanged apart from the flags.
        /// </summary>
        private int _checkway;
        private BillType _billtype = BillType.DElIVERYBACKBILL_VCHTYPE;
        public DeliveryBackBillHelper(DbHelper dbHelper, int checkway)
            : base(dbHelper)
        {
            this._checkway = checkway;
        }

        private IHashObject GetSysBaseAccountCurrency()
        {
            IHashObject hash = VoucherBillUtils.GetSysBaseAccountCurrency(this.dbHelper);
            return hash;
        }
        public override IHashObject NewBill()
        {
            IHashObject hash = this.GetSysBaseAccountCurrency();
            IHashObject temphash =  BillUtils.NewGoodsBill(this.dbHelper, (int)this._billtype);
            // The currency values are copied into the new goods bill, and that goods bill is the
            // object returned, not the currency hash.
            hash.CopyTo(temphash);
            temphash["costsale"] = 0;
            return temphash;
        }

        public override IHashObject LoadBill(int billNumberId)
        {
            IHashObject bill = new HashObject();
            bill = BillUtils.LoadDeliveryBillIndex(this.dbHelper, billNumberId);
            // A null index means no bill was found, so details are not loaded and null goes back
            // to the caller.
            if (bill == null)
            {
                return null;
            }
            else
            {
                bill["billincludefile"] = BillUtils.BillIsIncludeFile(billNumberId.ToString(), (int)this._billtype);
                BillUtils.LoadDeliveryBillDetails(this.dbHelper, bill);
                // LoadDeliveryBillDetails has just placed the detail rows under "details"; the
                // cast requires a HashObjectList there.
                HashObjectList details = (HashObjectList)bill["details"];
                // Without cost-price permission, both the header and every detail line are flagged
                // nocostlimit.
                if (!Limit.LIMIT_CHECKCOSTPRICE)
                {
                    bill["nocostlimit"] = true;
                    for (int i = 0; i < details.Count; i++)
                    {
                        details[i]["nocostlimit"] = true;
                    }
                }
                if (this._checkway == 1)
                {
                    string fullname = string.Empty;
                    foreach (IHashObject detailHash in details)
                    {
                        //已填並且未盤點出來的數量做處理，讓他下推到盤盈裡面
                        fullname = detailHash.GetValue<string>("fullname", "");
                        detailHash["mqty"] = detailHash.GetValue<decimal>("mnotcheckqty", 0).ToQtyDisplay();

                        detailHash["DeliveryID"] =  detailHash["id"];
                        // Example: mnotcheckqty 3 with munitrate 12 gives qty 36; a missing
                        // munitrate counts as 1, so qty then equals mqty.
                        detailHash["qty"] = (detailHash.GetValue<decimal>("mnotcheckqty", 0) * detailHash.GetValue<decimal>("munitrate", 1)).ToQtyDisplay();
                        //盤點銷單中數量是合計數(Delivery.Qty)，所以這邊取得Total的時候，直接是用數量*單價
                        //原來Qty是用入庫數量(Delivery.MqtyOut)*Price+出庫數量(Delivery.MqtyIn)*Price
                        detailHash["total"] = (detailHash.GetValue<decimal>("qty", 0) * detailHash.GetValue<decimal>("price", 1)).ToTotalDiaplay();
                        //庫存盤點銷單條碼本身錯誤,互相調換
                        string tempktypeidin = detailHash.GetValue<string>("ktypeidin");
                        // All original values are read before any write, so each exchange below
                        // uses the old value rather than one already overwritten.
                        string tempcargoidin = detailHash.GetValue<string>("cargoidin");

                        string tempktypeid2 = detailHash.GetValue<string>("ktypeid2");
                        string tempkfullname2 = detailHash.GetValue<string>("kfullname2");
                        string tempcargofullnamein = detailHash.GetValue<string>("cargofullnamein");
                        string tempincargoid = detailHash.GetValue<string>("incargoid");


                        string tempktypeidout = detailHash.GetValue<string>("ktypeidout");
                        string tempcargoidout = detailHash.GetValue<string>("cargoidout");
                        string tempktypeid = detailHash.GetValue<string>("ktypeid");
                        string tempkfullname = detailHash.GetValue<string>("kfullname");
                        string tempcargofullnameout = detailHash.GetValue<string>("cargofullnameout");
                        string tempoutcargoid = detailHash.GetValue<string>("outcargoid");

                        //因为Out字段里存的是入库，In里存的是出库，交换一次
                        detailHash["ktypeidout"] = tempktypeidin;
                        detailHash["cargoidout"] = tempcargoidin;


                        detailHash["ktypeidin"] = tempktypeidout;
                        detailHash["cargoidin"] = tempcargoidout;

                        // ktypeid and ktypeid2 trade places, and outcargoid and incargoid trade
                        // places, matching the in and out exchange above.
                        detailHash["ktypeid"] = tempktypeid2;
                        detailHash["outcargoid"] = tempincargoid;

                        detailHash["ktypeid2"] = tempktypeid;
                        detailHash["incargoid"] = tempoutcargoid;

                        detailHash["kfullname"] = tempkfullname2;
                        detailHash["kfullname2"] = tempkfullname;
                        detailHash["cargofullnameout"] = tempcargofullnamein;
                        detailHash["cargofullnamein"] = tempcargofullnameout;


                    }
                    // The -1 detaches the result from the loaded record, while frombillnumberid
                    // keeps the source id.
                    bill["billnumberid"] = -1;
                    bill["frombillnumberid"] = billNumberId;
                    bill["billdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                    bill["billtype"] = 328;
                    SelectETypeService temets = new SelectETypeService();
                    //回单自动获得单号
                    bill["billcode"] = temets.GetBillCode(bill);

                    // The header fields are also read into temporaries first, so the
                    // inktypeid/ktypeid and ktypeidout/ktypeidin pairs can be exchanged without
                    // losing a value.
                    string temp1 = bill["inktypeid"].ToString();
                    string temp2 = bill["ktypeid"].ToString();
                    string temp5 = bill["kfullname"].ToString();

                    string temp3 = bill["ktypeidout"].ToString();
                    string temp6 = bill["kfullnameout"].ToString();


                    string temp4 = bill["ktypeidin"].ToString();
                    string temp7 = bill["kfullnamein"].ToString();


                    bill["inktypeid"] = temp2;
                    bill["ktypeid"] = temp1;
                    bill["kfullname"] = temp7;

                    bill["ktypeidout"] = temp4;
                    bill["kfullnameout"] = temp7;

                    bill["ktypeidin"] = temp3;
                    bill["kfullnamein"] = temp6;
                    
                    // Text from the source bill is cleared so it is not carried into the new bill.
                    bill["comment"] = "";
                    bill["explain"] = "";
                }
                return bill;
            }
        }

        public override IHashObjectList SaveBill(IHashObject bill)
        {
            // ObjFty supplies a PassVchDeliveryBackBill as the PassVch, and SaveBill returns
            // whatever list its Pass call produces.
            PassVch ivch = ObjFty.New<PassVch, PassVchDeliveryBackBill>();
            return ivch.Pass(bill);
        }
    }
}
