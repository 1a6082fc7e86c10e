/*
 * Turns an existing delivery bill into a whole-bill check or a whole-bill return. doSaveBill takes
 * only the operator, the source bill number id and the type from the request. It reloads the
 * source bill through LoadDeliveryBill and rewrites every detail to its not-yet-checked quantity.
 * It then stamps the header as a new bill linked to the source, gets a code from GetBillCode and
 * passes the bill to a voucher object. The return branch also swaps the in and out warehouse and
 * cargo fields before the code is made.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.Web;
using CarpaServer.Utils;
using CarpaServer.Vch;

namespace CarpaServer.Stock
{
    public class SelectETypeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // Any type other than "back", including a missing one, gets the whole-bill check
            // title; doSaveBill branches on "check" instead.
            this.Context["title"] = PageParams.GetValue<string>("type") == "back" ? "整单退货" : "整单验收";
        }

        public string GetBillCode(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                int billType = bill.GetValue<int>("billtype");
                string billCode = string.Empty;
                string sTypeId = bill.GetValue<string>("stypeid", "");
                string billNumberId = bill.GetValue<string>("billnumberid", "-1");

                // With bill codes switched off the result is an empty string, and doSaveBill
                // stores that empty code on the bill.
                if (!UserConfig.IfBillCode)
                {
                    return "";
                }

                // The original bill date is used instead of billdate whenever the inibilldate key
                // exists.
                string iniBillDate = bill.ContainsKey("inibilldate") ? StringHelper.DateToStr(bill["inibilldate"]) : StringHelper.DateToStr(bill["billdate"]);

                // Auto numbering builds the code from the operator and the warehouse and
                // department names; otherwise the current month and day are passed in their place.
                if (BillUtils.IfAutoBillCode(dbHelper, billType))
                {
                    string eTypeId = bill.GetValue<string>("etypeid", "");
                    // The out-side warehouse name is used unless it is empty, then the in-side
                    // one; in the return branch these have already been swapped.
                    string kFullName = string.IsNullOrEmpty(bill.GetValue<string>("kfullnameout", "")) ? bill.GetValue<string>("kfullnamein", "") : bill.GetValue<string>("kfullnameout", "");
                    string dFullName = bill.GetValue<string>("dfullname", "");
                    billCode = BillUtils.GetBillCodeX(dbHelper, billType, eTypeId, kFullName, dFullName, AppUtils.CheckBillInfo(billType, 2, 1), iniBillDate, sTypeId, billNumberId);
                }
                else
                    billCode = BillUtils.GetBillCode(dbHelper, billType, Convert.ToString(DateTime.Now.Month), Convert.ToString(DateTime.Now.Day), AppUtils.CheckBillInfo(billType, 2, 1), iniBillDate, sTypeId, billNumberId);

                return billCode;
            }
        }


        [WebMethod(), NeedSyncProxyAttribute()]
        public object[] doSaveBill(IHashObject bill)
        {
            // Result slots: 0 is true when the voucher returned no message, 1 is that message, 2
            // is the bill code used, and 3 is true only when the returned type is "ok".
            object[] results = new object[4];

            string uETypeID = bill.GetValue<string>("etypeid", "");
            string uEFullName = bill.GetValue<string>("etypeid_fullname", "");

            int BillNumberId = bill.GetValue<int>("billnumberid", 0);
            PassVch vch;
            if (bill.GetValue<string>("type", "") == "check")
            {
                vch = ObjFty.New<PassVch, PassVchDeliveryCheckBill>();

                // The request bill is replaced by a fresh load of the source delivery bill, so
                // only etypeid, its full name, billnumberid and type come from the request.
                bill = LoadDeliveryBill(BillNumberId, false);
                HashObjectList details = (HashObjectList)bill["details"];

                foreach (IHashObject detail in details)
                {

                    detail["mqty"] = detail.GetValue<decimal>("mnotcheckqty", 0).ToQtyDisplay();
                    detail["hqty"] = detail.GetValue<decimal>("mnotcheckqty", 0).ToQtyDisplay();
                    detail["DeliveryID"] = detail["id"];
                    // qty is in base units: mnotcheckqty times munitrate, which defaults to 1; for
                    // example 3 left at a rate of 12 gives 36.
                    detail["qty"] = (detail.GetValue<decimal>("mnotcheckqty", 0) * detail.GetValue<decimal>("munitrate", 1)).ToQtyDisplay();
                    // total reads the qty written just above, so these two lines must stay in this
                    // order; with price 2.5 the 36 above gives 90, and a missing price counts as
                    // 1.
                    detail["total"] = (detail.GetValue<decimal>("qty", 0) * detail.GetValue<decimal>("price", 1)).ToTotalDiaplay();
                }


                // The source id moves to frombillnumberid while billnumberid becomes -1, and the
                // date, type and flags are reset for a check bill dated today.
                bill["billnumberid"] = -1;
                bill["frombillnumberid"] = BillNumberId;
                bill["billdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                bill["billtype"] = 329;
                bill["comment"] = "";
                bill["explain"] = "";
                bill["flag"] = 1;
                bill["checkflag"] = 1;
                bill["etypeid"] = uETypeID;
                bill["efullname"] = uEFullName;
                // The code is made only after etypeid and billtype are set, because GetBillCode
                // reads both.
                bill["billcode"] = GetBillCode(bill);
                bill["templatemessage"] = "1";

                HashObjectList vchReturn = vch.Pass(bill);
                results[0] = string.IsNullOrEmpty(vchReturn[0].GetValue<string>("message", "")) ? true : false;
                results[1] = vchReturn[0].GetValue<string>("message", "");
                results[2] = bill["billcode"];
                // An empty returned type gives false, as does any value other than "ok".
                results[3] = string.IsNullOrEmpty(vchReturn[0].GetValue<string>("type", "")) ? false : vchReturn[0].GetValue<string>("type", "") == "ok" ? true : false;

            }
            else
            {
                vch = ObjFty.New<PassVch, PassVchDeliveryBackBill>();
                bill = LoadDeliveryBill(BillNumberId, true);
                HashObjectList details = (HashObjectList)bill["details"];
                string FullName = string.Empty;
                foreach (IHashObject detail in details)
                {

                    FullName = detail.GetValue<string>("fullname", "");
                    detail["mqty"] = detail.GetValue<decimal>("mnotcheckqty", 0).ToQtyDisplay();
                    detail["DeliveryID"] = detail["id"];
                    detail["qty"] = (detail.GetValue<decimal>("mnotcheckqty", 0) * detail.GetValue<decimal>("munitrate", 1)).ToQtyDisplay();
                    detail["total"] = (detail.GetValue<decimal>("qty", 0) * detail.GetValue<decimal>("price", 1)).ToTotalDiaplay();

                    // All old values are read into locals before any key is overwritten, so each
                    // in/out pair trades places instead of copying one side twice.
                    string KtypeIdIn = detail.GetValue<string>("ktypeidin");
                    string CargoIdIn = detail.GetValue<string>("cargoidin");
                    string KtypeId = detail.GetValue<string>("ktypeid2");
                    string KFullName = detail.GetValue<string>("kfullname2");
                    string cargoFullNameIn = detail.GetValue<string>("cargofullnamein");
                    string inCargoId = detail.GetValue<string>("incargoid");

                    string KtypeIdOut = detail.GetValue<string>("ktypeidout");
                    string CargoIdOut = detail.GetValue<string>("cargoidout");
                    string KtypeId2 = detail.GetValue<string>("ktypeid");
                    string KFullName2 = detail.GetValue<string>("kfullname");
                    string cargoFullNameOut = detail.GetValue<string>("cargofullnameout");
                    string outCargoId = detail.GetValue<string>("outcargoid");

                    detail["ktypeidout"] = KtypeIdIn;
                    detail["cargoidout"] = CargoIdIn;
                    detail["ktypeidin"] = KtypeIdOut;
                    detail["cargoidin"] = CargoIdOut;
                    // ktypeid and ktypeid2 swap, as do kfullname and kfullname2, alongside the in
                    // and out cargo ids and names.
                    detail["ktypeid"] = KtypeId;
                    detail["outcargoid"] = inCargoId;
                    detail["ktypeid2"] = KtypeId2;
                    detail["incargoid"] = outCargoId;
                    detail["kfullname"] = KFullName;
                    detail["kfullname2"] = KFullName2;
                    detail["cargofullnameout"] = cargoFullNameIn;
                    detail["cargofullnamein"] = cargoFullNameOut;
                }


                bill["billnumberid"] = -1;
                bill["frombillnumberid"] = BillNumberId;
                bill["billdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                bill["billtype"] = 328;

                // Header warehouse fields are read first for the same reason. Ids swap between
                // inktypeid and ktypeid and between ktypeidin and ktypeidout. kfullname and
                // kfullnameout both take the old kfullnamein, and kfullnamein takes the old
                // kfullnameout.
                string inKtypeId = bill["inktypeid"].ToString();
                string Ktypid = bill["ktypeid"].ToString();
                string kfullname = bill["kfullname"].ToString();
                string ktypeidOut = bill["ktypeidout"].ToString();
                string kfullnameOut = bill["kfullnameout"].ToString();
                string Ktypid2 = bill["ktypeidin"].ToString();
                string kfullname2 = bill["kfullnamein"].ToString();
                bill["inktypeid"] = Ktypid;
                bill["ktypeid"] = inKtypeId;
                bill["kfullname"] = kfullname2;
                bill["ktypeidout"] = Ktypid2;
                bill["kfullnameout"] = kfullname2;
                bill["ktypeidin"] = ktypeidOut;
                bill["kfullnamein"] = kfullnameOut;

                bill["comment"] = "";
                bill["explain"] = "";
                bill["flag"] = 1;
                bill["backflag"] = 1;
                bill["etypeid"] = uETypeID;
                bill["efullname"] = uEFullName;
                // GetBillCode now sees the swapped kfullnameout as the warehouse name for auto
                // numbering.
                bill["billcode"] = GetBillCode(bill);
                bill["templatemessage"] = "1";

                HashObjectList vchReturn = vch.Pass(bill);
                results[0] = string.IsNullOrEmpty(vchReturn[0].GetValue<string>("message", "")) ? true : false;
                results[1] = vchReturn[0].GetValue<string>("message", "");
                results[2] = bill["billcode"];
                results[3] = string.IsNullOrEmpty(vchReturn[0].GetValue<string>("type", "")) ? false : vchReturn[0].GetValue<string>("type", "") == "ok" ? true : false;
            }

            return results;
        }

        /// <summary>
        /// Returns null when no index row exists for the id; otherwise returns the header with its
        /// detail list under "details".
        /// </summary>
        public IHashObject LoadDeliveryBill(int billnumberid, bool flag)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject bill = new HashObject();
                bill = BillUtils.LoadDeliveryBillIndex(dbHelper, billnumberid);

                if (bill == null) return null;

                BillUtils.LoadDeliveryBillDetails(dbHelper, bill);


                HashObjectList stkpaidetails = (HashObjectList)bill["details"];

                // When this limit is off, the header and every detail row are flagged nocostlimit,
                // so both levels agree.
                if (!Limit.LIMIT_CHECKCOSTPRICE)
                {
                    bill["nocostlimit"] = true;

                    for (int i = 0; i < stkpaidetails.Count; i++)
                    {
                        stkpaidetails[i]["nocostlimit"] = true;
                    }
                }
                return bill;

            }
        }
    }
}
