/*
 * Serves unauthenticated web calls from a POS client that prepare, list and save store delivery
 * bills, delivery acceptance bills and delivery return bills. Each method first resolves a
 * connection string from the database name and stops with a "-99" result when none is found. It
 * then turns the JSON argument into a HashObject. The save methods call SimulateLogin, map client
 * ids (sid, kid, pid, eid) to internal typeids through GetTypeId, and fill in the header and
 * detail keys that DeliveryBillHelper, DeliveryCheckBillHelper or DeliveryBackBillHelper read.
 * Dictionary-returning methods report outcome through "type" and "message" keys; list methods
 * return null on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CarpaServer.Common;
using CarpaServer.Stock;
using CarpaServer.Vch;
using Carpa.Core;
using Carpa.Logging;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch.NewVch.Utils;
namespace CarpaServer.Pos
{
    /// <summary>
    /// POS门店配送接口
    /// </summary>
    [NoNeedLogin]
    public partial class POSDeliveryService : PageService
    {
        #region 门店配送单
        /// <summary>
        /// 门店配送单-编辑页初始化信息
        /// </summary>
        /// <param name="database">数据库名</param>
        /// <param name="eid">登录EID</param>
        /// <param name="billindexparamjson">添加配货单传来的海量参数</param>
        /// <returns>List hashtable</returns>
        [WebMethod]
        public Dictionary<string, string> GetIndexInfo(string database, string eid, string billindexparamjson)
        {
            // Callers read "type" ("ok", "error" or a negative code string) plus "message"; the
            // other keys are only set on success.
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            string conStr = PosLoginService.GetConnectionString(database);
            // An empty string means the database name did not resolve, so no connection or login
            // is attempted.
            if (conStr == "")
            {
                returnValue["type"] = "-99";
                returnValue["message"] = "未找到有效的数据库连接字串。";
                return returnValue;
            }
            using (DbHelper dbHelper = new DbHelper(conStr))
            {
                // The JSON parse sits outside any try block, so a parse exception leaves this
                // method to the caller.
                HashObject paramObj = JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(billindexparamjson);
                try {
                    // SimulateLogin returns at once when UserInfo.UserID is already set, so
                    // pos_etypeid only takes effect on the first login in that user context.
                    this.SimulateLogin(paramObj.GetValue<string>("pos_etypeid"), conStr);
                } catch (Exception simulateErr) {
                    Log.Error("保存门店配送单错误，模拟登录失败！", simulateErr);
                    returnValue["type"] = "error";
                    returnValue["message"] = "模拟登录失败！";
                    return returnValue;
                }

                // The department comes from the operator's own employee row (the eid argument).
                // Its full name is then read from Department using that typeid. A missing row
                // gives "" at either step.
                string dtypeid = this.GetTypeId(dbHelper,"dtypeid","employee","eid",eid);
                paramObj["pos_dtypeid"] = dtypeid;
                paramObj["pos_dfullname"] = this.GetTypeId(dbHelper,"FullName","Department","typeid",dtypeid);
                // GetBillCode reads pos_billdate only when the request carries no inibilldate key,
                // so this sets the date used for numbering by default.
                paramObj["pos_billdate"] = DateTime.Now.ToShortDateString();
                // This is "" when the userconfig value ifbillcode is "0"; otherwise GetBillCode
                // builds a numbered code for pos_billtype.
                returnValue["billcode"] = this.GetBillCode(dbHelper,paramObj);
            }
            // Produced by a second DateTime.Now call with the same short-date format as
            // pos_billdate.
            returnValue["billdate"] = DateTime.Now.ToShortDateString();
            returnValue["type"] = "ok";
            return returnValue;
        }
        /// <summary>
        /// 获取门店配送单列表数据
        /// </summary>
        /// <param name="database">数据库名</param>
        /// <param name="eid">登录用户的EID</param>
        /// <param name="queryparamjson">POST获取的查询数据参数</param>
        /// <returns>DataTable</returns>
        [WebMethod]
        public DataTable GetBillList(string database, string eid, string queryparamjson)
        {
            string conStr = PosLoginService.GetConnectionString(database);
            // A missing connection and a failure inside the query both produce null, so a null
            // result carries no reason.
            if (conStr == "")
                return null;
            using (DbHelper dbHelper = new DbHelper(conStr))
            {
                try
                {
                    HashObject paramObj = JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(queryparamjson);

                    // GetTypeId returns "" both for an absent client id and for an id with no
                    // matching row. An unset filter therefore reaches Web_QueryDeliveryBill as an
                    // empty string.
                    string stypeid = this.GetTypeId(dbHelper, "typeid", "stype", "sid", paramObj.GetValue<string>("sid"));
                    string outktypeid = this.GetTypeId(dbHelper, "typeid", "stock", "kid", paramObj.GetValue<string>("outkid"));
                    string inktypeid = this.GetTypeId(dbHelper, "typeid", "stock", "kid", paramObj.GetValue<string>("inkid"));
                    string etypeid = this.GetTypeId(dbHelper, "typeid", "employee", "eid", paramObj.GetValue<string>("etypeid"));
                    string operatorUserid = this.GetTypeId(dbHelper, "typeid", "employee", "eid", eid);

                    dbHelper.AddParameter("@stypeid", stypeid);
                    dbHelper.AddParameter("@etypeid", etypeid);
                    dbHelper.AddParameter("@ktypeid", outktypeid);
                    dbHelper.AddParameter("@ktypeidin", inktypeid);
                    // Text filters and the date range default to "" when the key is absent from
                    // the JSON.
                    dbHelper.AddParameter("@billstate", paramObj.GetValue<string>("billstate", ""));
                    dbHelper.AddParameter("@explain", paramObj.GetValue<string>("explain", ""));
                    dbHelper.AddParameter("@comment", paramObj.GetValue<string>("comment", ""));
                    dbHelper.AddParameter("@billcode", paramObj.GetValue<string>("billcode", ""));
                    dbHelper.AddParameter("@ptypecode", paramObj.GetValue<string>("ptypecode", ""));
                    dbHelper.AddParameter("@startdate", paramObj.GetValue<string>("startdate", ""));
                    dbHelper.AddParameter("@enddate", paramObj.GetValue<string>("enddate", ""));

                    // The procedure receives the caller's employee typeid, not the raw eid.
                    dbHelper.AddParameter("@operator", operatorUserid);
                    dbHelper.AddParameter("@billtype", paramObj.GetValue<string>("billtype"));
                    return dbHelper.ExecuteProcedure("Web_QueryDeliveryBill");
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 根据单据ID获取门店配送单明细表数据
        /// </summary>
        /// <param name="database">数据库名</param>
        /// <param name="eid">登录用户的EID</param>
        /// <param name="billnumberid">门店配送单ID</param>
        /// <param name="billtype">门店配送单类型</param>
        /// <returns>DataTable</returns>
        [WebMethod]
        public DataTable GetBillDetailList(string database, string eid, string billnumberid,string billtype)
        {
            string conStr = PosLoginService.GetConnectionString(database);
            if (conStr == "")
                return null;
            using (DbHelper dbHelper = new DbHelper(conStr))
            {
                try
                {
                    // Only the operator is translated to a typeid; billnumberid and billtype are
                    // passed through unchanged as strings.
                    string operatorUserid = this.GetTypeId(dbHelper, "typeid", "employee", "eid", eid);

                    dbHelper.AddParameter("@billnumberid", billnumberid);
                    dbHelper.AddParameter("@billtype", billtype);
                    dbHelper.AddParameter("@operator", operatorUserid);
                    return dbHelper.ExecuteProcedure("Web_QueryDeliveryBillDetail");
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 保存门店配送单
        /// </summary>
        /// <param name="database">数据库</param>
        /// <param name="eid">操作员的EID</param>
        /// <param name="paramjson">传入的单据数据</param>
        /// <returns>bool是否成功,new object()返回数据</returns>
        [WebMethod]
        public Dictionary<string, string> DoPosSaveDeliveryBill(string database, string eid, string paramjson)
        {
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            string conStr = PosLoginService.GetConnectionString(database);
            if (conStr == "")
            {
                returnValue["type"] = "-99";
                returnValue["message"] = "未找到有效的数据库连接字串。";
                return returnValue;
            }
            // Any exception after the connection check that is not handled more locally ends here
            // as "-99" with a generic message; the full exception text is logged.
            try {
                IHashObjectList retbList = new HashObjectList();

                HashObject paramObj = JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(paramjson);

                try {
                    // This method logs in with the "etypeid" key, whereas the other save methods
                    // use "pos_etypeid".
                    this.SimulateLogin(paramObj.GetValue<string>("etypeid"), conStr);
                } catch (Exception simulateErr) {
                    Log.Error("保存门店配送单错误，模拟登录失败！", simulateErr);
                    returnValue["type"] = "error";
                    returnValue["message"] = "保存门店配送单失败！";
                    return returnValue;
                }

                string billCode = string.Empty;
                using (DbHelper dbHelper = new DbHelper(conStr)) {
                    // The bill code comes from the client rather than from GetBillCode. It is used
                    // for the duplicate check and the success message.
                    billCode = paramObj.GetValue<string>("billcode");

                    int billType = paramObj.GetValue<int>("billtype");

                    //检查单据编号
                    IHashObject itemCheckInfo = CheckReCode(dbHelper,billCode, paramObj.GetValue<int>("billnumberid", -1), billType);
                    // CheckReCode reports "error" only for a duplicate code when
                    // BillCodeAllowRepeat is "0". A billnumberid of -1, the default, marks a new
                    // bill. The caller gets "-96" with the duplicate message.
                    if (itemCheckInfo.GetValue<string>("type", "") == "error")
                    {
                        returnValue["type"] = "-96";
                        returnValue["message"] = itemCheckInfo.GetValue<string>("errmsg", "");
                        returnValue["errmessage"] = "";
                        return returnValue;
                    }

                    // The store-side ids are mapped to typeids. The cargo ids are then read from
                    // CargoType by those stock typeids, so an unknown kid yields "" for both the
                    // stock and the cargo id.
                    string stypeid = this.GetTypeId(dbHelper,"typeid","stype","sid",paramObj.GetValue<string>("sid"));
                    string outktypeid = this.GetTypeId(dbHelper,"typeid","stock","kid",paramObj.GetValue<string>("outkid"));
                    string inktypeid = this.GetTypeId(dbHelper,"typeid","stock","kid",paramObj.GetValue<string>("inkid"));
                    string warehouseoutid = this.GetTypeId(dbHelper,"CargoID","CargoType","ktypeid",outktypeid);
                    string warehouseinid = this.GetTypeId(dbHelper,"CargoID","CargoType","ktypeid",inktypeid);
                    // The department comes from the operator's eid argument, not from the etypeid
                    // in the payload.
                    string dtypeid = this.GetTypeId(dbHelper,"dtypeid","employee","eid",eid);

                    // Header keys the save helper reads are overwritten here. Any client values
                    // under the same keys are replaced.
                    paramObj["flag"] = "0";
                    paramObj["stypeid"] = stypeid;

                    paramObj["ktypeid"] = outktypeid;
                    paramObj["inktypeid"] = inktypeid;
                    paramObj["dtypeid"] = dtypeid;

                    paramObj["rate"] = 1m;//切换单位暂时没有
                    paramObj["ktypeidout"] = outktypeid; //分支机构暂不处理
                    paramObj["ktypeidin"] = inktypeid;

                    // cid is always "1" on this path and on both other save paths.
                    paramObj["cid"] = "1";
                    // posid is normalised to an int, with 0 when absent.
                    paramObj["posid"] = paramObj.GetValue<int>("posid", 0);
                    //添加配送/退货
                    bool isDelivery = paramObj.GetValue<bool>("iscostdelivery", false);
                    // costsale mirrors iscostdelivery as 1 or 0. When it is set, each line's price
                    // and total below are replaced by the computed cost price.
                    paramObj["costsale"] = isDelivery ? 1 : 0;
                    // Every element must be a HashObject. Any other element type makes the foreach
                    // cast throw into the outer catch.
                    var details = (ArrayList)paramObj["details"];
                    foreach (HashObject item in details)
                    {
                        // The product typeid is looked up by pid. Its StockUnitId then becomes the
                        // measuring unit (MUnitId) for quantity and price conversion.
                        string typeid = this.GetTypeId(dbHelper, "typeid", "ptype", "pid", item.GetValue<string>("pid"));

                        string mUnitId = this.GetTypeId(dbHelper, "StockUnitId", "ptype", "typeid", typeid);
                        // When the client gives no baseunitid, the unit is looked up by its
                        // display name in PType_Units, taking the first row that matches.
                        string baseUnitId = item.GetValue<string>("baseunitid");
                        decimal qty = Convert.ToDecimal(item["qty"]);
                        if (string.IsNullOrEmpty(baseUnitId)) {
                            baseUnitId = this.GetTypeId(dbHelper, "UnitsId", "PType_Units", "FullName", item.GetValue<string>("baseunit"));
                        }
                        if (isDelivery) {
                            // The cost price comes from Web_CalculateCostPrice for the outgoing
                            // stock, and total = price × qty rounded to 2 places. For example,
                            // cost 3.5 × qty 4 gives a total of 14.00. A qty of 0 gives a price of
                            // 0.
                            decimal aveCostPrice = this.GetCostPrice(dbHelper, outktypeid, typeid, qty);
                            item["price"] = aveCostPrice;
                            item["total"] = AppUtils.Round(aveCostPrice * qty, 2);
                        }
                        // The Rate returned here is the number of base units in one measuring
                        // unit. GetBillUnitInfo returns null when the product has no such unit
                        // row.
                        var unitInfo = GetBillUnitInfo(dbHelper, typeid, mUnitId);

                        decimal total = Convert.ToDecimal(item["total"]);
                        // A null unitInfo makes this call throw, and a Rate of 0 makes the
                        // divisions below throw. Either way control reaches the outer catch,
                        // because this path does not replace a 0 rate with 1.
                        decimal mUnitRate = unitInfo.GetValue<decimal>("Rate");
                        item["typeid"] = typeid;
                        item["UnitId"] = baseUnitId;
                        item["MUnitId"] = mUnitId;
                        item["MUnitRate"] = mUnitRate;
                        item["ktypeid"] = outktypeid;
                        item["ktypeid2"] = inktypeid;

                        item["OutCargoId"] = warehouseoutid;
                        item["InCargoId"] = warehouseinid;
                        // mqty = qty / Rate rounded to 2 places, and MPrice = total / (qty / Rate)
                        // rounded to 4 places, using the unrounded quotient. For example, qty 24
                        // at Rate 12 gives mqty 2.00, and a total of 60 gives MPrice 30.0000.
                        item["mqty"] = AppUtils.Round((qty / mUnitRate), 2);
                        item["qty"] = qty;
                        // The client's allotid is kept on each line so the delivery line stays
                        // linked to the allot request it fulfils.
                        item["DeliveryApplyBillId"] = item["allotid"];// 配货配送单Id
                        item["MPrice"] = AppUtils.Round(total / (qty / mUnitRate), 4);// 进货的MPrice相当于零售单的辅数量(辅数量转成主数量)


                        //配货配送的明细UnfinishedQty取数量Qty
                        item["UnfinishedQty"] = qty;//入库数量 或未完成数量（门店用）
                    }

                    // Each line was changed in place, so this stores the same list back under the
                    // key.
                    paramObj["details"] = details;

                    // This is set again because SimulateLogin leaves UserInfo untouched when a
                    // user is already set, which would leave a different connection string in
                    // place.
                    UserInfo.ConnectionString = conStr;
                    DeliveryBillHelper sHelper = new DeliveryBillHelper(dbHelper);
                    retbList = sHelper.SaveBill(paramObj);
                }
                returnValue["type"] = "ok";
                string message = string.Format("门店配送单【{0}】保存成功！", billCode);
                // Success needs the first returned entry to have a type other than "error" and a
                // billnumberid key. An empty list makes the indexing throw into the outer catch.
                // On failure this path returns the helper's own message.
                if (retbList[0]["type"].ToString() == "error" || !retbList[0].ContainsKey("billnumberid"))
                {
                    returnValue["type"] = "error";
                    message = retbList[0]["message"].ToString();
                    Log.Error(retbList[0]["message"]);
                }
                returnValue["message"] = message;

            } catch (Exception error) {
                returnValue["type"] = "-99";
                returnValue["message"] = "保存门店配送单失败，请重试！";
                Log.Error(error.ToString());
            }
            return returnValue;
        }
        #endregion

        #region 配送验收单
        /// <summary>
        /// 保存配送验收单
        /// </summary>
        /// <param name="database">数据库</param>
        /// <param name="eid">操作员的EID</param>
        /// <param name="paramjson">传入的单据数据</param>
        /// <returns>bool是否成功,new object()返回数据</returns>
        [WebMethod]
        public Dictionary<string, string> DoPosSaveDeliveryCheckBill(string database, string eid, string paramjson)
        {
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            string conStr = PosLoginService.GetConnectionString(database);
            if (conStr == "")
            {
                returnValue["type"] = "-99";
                returnValue["message"] = "未找到有效的数据库连接字串。";
                return returnValue;
            }
            try
            {
                IHashObjectList retbList = new HashObjectList();

                HashObject paramObj = JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(paramjson);

                try {
                    // Login uses pos_etypeid. A failure returns "error" before any database work.
                    this.SimulateLogin(paramObj.GetValue<string>("pos_etypeid"), conStr);
                } catch (Exception simulateErr) {
                    Log.Error("保存配送验收单错误，模拟登录失败！", simulateErr);
                    returnValue["type"] = "error";
                    returnValue["message"] = "保存配送验收单失败！";
                    return returnValue;
                }

                string billCode = string.Empty;
                using (DbHelper dbHelper = new DbHelper(conStr))
                {
                    // The acceptance bill's type comes from pos_billtype, which GetBillCode also
                    // reads for numbering.
                    var billType = paramObj.GetValue<int>("pos_billtype");

                    // 验收的时候验收单据编号自动生成
                    billCode = this.GetBillCode(dbHelper,paramObj);


                    // billnumberid is the delivery bill being accepted. A missing or non-numeric
                    // value throws into the outer catch.
                    int billNumberId = Convert.ToInt32(paramObj["billnumberid"]);
                    // The original header is read from PosAllotApplyBillIndex. When no row is
                    // found, the method returns "-99" without saving.
                    var orderInfo = GetBillIndexInfo(dbHelper, billNumberId);
                    if (orderInfo == null)
                    {
                        returnValue["type"] = "-99";
                        returnValue["message"] = "验收失败，请重试！";
                        return returnValue;
                    }

                    // billnumberid is set to -1 so the acceptance is saved as a new bill. The
                    // original id stays in the local billNumberId for the detail lookup.
                    paramObj["flag"] = "1";
                    paramObj["billnumberid"] = -1;
                    paramObj["billtype"] = billType;
                    // The pos_-prefixed client keys are copied to the unprefixed keys the
                    // check-bill helper reads.
                    paramObj["qty"] = paramObj.GetValue<string>("pos_qty");
                    paramObj["etypeid"] = paramObj.GetValue<string>("pos_etypeid");
                    paramObj["billdate"] = paramObj.GetValue<string>("pos_billdate");
                    paramObj["efullname"] = paramObj.GetValue<string>("pos_efullname");

                    //验收单获取配送单是订单里面的信息
                    paramObj["dtypeid"] = orderInfo["DtypeId"];
                    // The department, the StypeId and both stocks are taken from the original
                    // header, so the acceptance keeps the delivery's direction (out = KtypeId, in
                    // = InKtypeId).
                    paramObj["stypeid"] = orderInfo["StypeId"];

                    paramObj["rate"] = 1m;//切换单位暂时没有
                    paramObj["ktypeidout"] = orderInfo["KtypeId"];
                    paramObj["ktypeidin"] = orderInfo["InKtypeId"];

                    paramObj["billcode"] = billCode;
                    // The generated code replaces any client billcode. It is "" when ifbillcode is
                    // "0".
                    paramObj["cid"] = "1";

                    paramObj["posid"] = paramObj.GetValue<int>("posid", 0);
                    var details = (ArrayList)paramObj["details"];

                    // These rows are read from DeliveryBill, or from DeliveryBackBill when
                    // DeliveryBill has none for this id.
                    IHashObjectList detailList = GetBillDetailInfo(dbHelper, billNumberId);
                    IHashObjectList tempHashObjList = new HashObjectList();
                    // Each client line is matched by pos_id against the stored row ID. Unmatched
                    // client lines are dropped, and stored rows that no client line names are left
                    // out. The serial and batch checks run on every stored row once per client
                    // line, so an empty details list skips them and saves no lines.
                    foreach (HashObject detailItem in details)
                    {
                        foreach (HashObject itemDetail in detailList)
                        {
                            // A row with any non-empty Serial rejects the whole acceptance with
                            // "-901" before saving.
                            if (itemDetail.ContainsKey("Serial") && itemDetail["Serial"] != "")
                            {
                                returnValue["type"] = "-901";
                                returnValue["message"] = "单据中包含序列号商品，请到ERP端验收！";
                                return returnValue;
                            }

                            // 记录是否使用批号
                            bool ifUseBatchNumber = UserConfig.IfUseGoodsNumber;
                            // 如果使用批号
                            if (ifUseBatchNumber)
                            {
                                // Batch-numbered rows are rejected with "-3209" only when the
                                // IfUseGoodsNumber setting is on.
                                if (itemDetail.ContainsKey("GoodsNumber") && itemDetail["GoodsNumber"] != "")
                                {
                                    returnValue["type"] = "-3209";
                                    returnValue["message"] = "单据中包含批号商品，请到ERP端验收！";
                                    return returnValue;
                                }
                            }

                            if (itemDetail.GetValue<int>("ID") == detailItem.GetValue<int>("pos_id"))
                            {
                                // The quantity comes from the client and the price from the stored
                                // row. MQty = qty / MUnitRate, with a missing or 0 rate treated as
                                // 1. For example, qty 10 at rate 4 gives MQty 2.50, and price
                                // 1.234 gives total 12.34.
                                decimal qty = detailItem.GetValue<decimal>("pos_qty");
                                decimal price = Convert.ToDecimal(itemDetail["Price"]);
                                decimal mUnitRate = itemDetail.GetValue<decimal>("MUnitRate", 1);
                                if (mUnitRate == 0)
                                    mUnitRate = 1;
                                itemDetail["qty"] = qty;
                                itemDetail["MQty"] = AppUtils.Round(qty / mUnitRate, 2);
                                itemDetail["total"] = AppUtils.Round(qty * price, 2);
                                itemDetail["price"] = price;
                                itemDetail["typeid"] = itemDetail["PtypeId"];
                                itemDetail["itemid"] = itemDetail["ItemID"];

                                // DeliveryID keeps the matched delivery line id, which equals the
                                // stored row's ID.
                                itemDetail["DeliveryID"] = detailItem.GetValue<int>("pos_id");

                                //下面这块是配送收货时添加的内容
                                if (itemDetail.ContainsKey("ktypeidout"))
                                    itemDetail["ktypeid"] = itemDetail.GetValue<string>("ktypeidout");
                                else
                                    itemDetail["ktypeid"] = itemDetail.GetValue<string>("outktypeid");

                                // Stored rows may carry either the ktypeidout/ktypeidin column
                                // names or the outktypeid/inktypeid names. The code checks which
                                // name exists before reading.
                                if (itemDetail.ContainsKey("ktypeidin"))
                                    itemDetail["ktypeid2"] = itemDetail.GetValue<string>("ktypeidin");
                                else
                                    itemDetail["ktypeid2"] = itemDetail.GetValue<string>("inktypeid");

                                // The cargo ids follow the same rule: CargoIDout/CargoIDin when
                                // present, otherwise outCargoID/inCargoID.
                                if (itemDetail.ContainsKey("CargoIDout"))
                                    itemDetail["OutCargoId"] = itemDetail["CargoIDout"];
                                else
                                    itemDetail["OutCargoId"] = itemDetail["outCargoID"];

                                if (itemDetail.ContainsKey("CargoIDin"))
                                    itemDetail["InCargoId"] = itemDetail["CargoIDin"];
                                else
                                    itemDetail["InCargoId"] = itemDetail["inCargoID"];

                                // The stored row object itself is added. A pos_id sent twice adds
                                // the same object twice, carrying the second line's values.
                                tempHashObjList.Add(itemDetail);
                            }
                        }
                    }

                    // The saved details are the adjusted stored rows, not the client items.
                    paramObj["details"] = tempHashObjList;

                    UserInfo.ConnectionString = conStr;
                    DeliveryCheckBillHelper sHelper = new DeliveryCheckBillHelper(dbHelper, BillType.DElIVERYBILL_VCHTYPE, 0);
                    retbList = sHelper.SaveBill(paramObj);
                }
                returnValue["type"] = "ok";
                string message = string.Format("配送验收单【{0}】保存成功！", billCode);
                // The helper's message is only logged, except that a message containing "成本" is
                // mapped to the fixed message that the cost price must be above 0.
                if (retbList[0]["type"].ToString() == "error" || !retbList[0].ContainsKey("billnumberid"))
                {
                    returnValue["type"] = "error";
                    message = "保存配送验收单失败，请重试！";
                    if (retbList[0]["message"].ToString().Contains("成本"))
                        message = "商品成本单价必须大于0！";
                    Log.Error(retbList[0]["message"]);
                }
                returnValue["message"] = message;
            }
            catch (Exception error)
            {
                returnValue["type"] = "-99";
                returnValue["message"] = "保存配送验收单失败，请重试！";
                Log.Error(error.ToString());
            }
            return returnValue;
        }

        #endregion

        #region 配送退货单
        /// <summary>
        /// 保存门店配送退货单
        /// </summary>
        /// <param name="database">数据库</param>
        /// <param name="eid">操作员的EID</param>
        /// <param name="paramjson">传入的单据数据</param>
        /// <returns>bool是否成功,new object()返回数据</returns>
        [WebMethod]
        public Dictionary<string, string> DoPosSaveDeliveryBackBill(string database, string eid, string paramjson)
        {
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            string conStr = PosLoginService.GetConnectionString(database);
            if (conStr == "")
            {
                returnValue["type"] = "-99";
                returnValue["message"] = "未找到有效的数据库连接字串。";
                return returnValue;
            }
            try
            {
                IHashObjectList retbList = new HashObjectList();

                HashObject paramObj = JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(paramjson);

                try {
                    this.SimulateLogin(paramObj.GetValue<string>("pos_etypeid"), conStr);
                } catch (Exception simulateErr) {
                    Log.Error("保存门店配送退货单错误，模拟登录失败！", simulateErr);
                    returnValue["type"] = "error";
                    returnValue["message"] = "保存门店配送退货单失败！";
                    return returnValue;
                }

				// A flag of 1 accepts an existing return bill through PassVchBatch. Any other
				// value builds a new return bill from a delivery bill.
				if (paramObj.GetValue<int>("flag", 0) == 1)
				{
					// 门店总部端的序列号商品不是通过序列号号管理的，验收时会出错
					using (DbHelper dbHelper = new DbHelper(conStr))
					{
						int billNumberId = Convert.ToInt32(paramObj["billnumberid"]);
						// The lines are read with the same DeliveryBill then DeliveryBackBill
						// fallback. Any line with a non-empty Serial stops acceptance with "-901".
						IHashObjectList detailList = GetBillDetailInfo(dbHelper, billNumberId);
						foreach (IHashObject item in detailList)
						{
							HashObject tmp = (HashObject)item;
							if (tmp.ContainsKey("Serial") && tmp.GetValue<string>("Serial") != "")
							{
								returnValue["type"] = "-901";
								returnValue["message"] = "单据中包含序列号商品，请到ERP端退货！";
								return returnValue;
							}
						}
					}

					// DeliveryQuery is set before BatchPass, which receives the bill id as text.
					// This branch returns without building a new bill.
					PassVchBatch passVch = new PassVchBatch();
					passVch.DeliveryQuery = true;
					IHashObject retObj = passVch.BatchPass(paramObj["billnumberid"].ToString());
					if (retObj.GetValue<string>("type", "") == "ok")
					{
						returnValue["type"] = "ok";
						returnValue["message"] = "门店配送退货单验收成功";
					}
					else
					{
						returnValue["type"] = "error";
						// The pass result's own message is returned and logged when it has one;
						// otherwise a default failure text is used.
						returnValue["message"] = retObj.GetValue<string>("message", "门店配送退货单验收失败！");
						Log.Error(retObj.GetValue<string>("message", "门店配送退货单验收失败！"));
					}

					return returnValue;
				}

                string billCode = string.Empty;
                using (DbHelper dbHelper = new DbHelper(conStr))
                {
                    // From here on, a new return bill is built from the original delivery.
                    var billType = paramObj.GetValue<int>("pos_billtype");
                    // 根据基础数据判断是否自动生成单据编号
                    // 自动编号
                    billCode = this.GetBillCode(dbHelper,paramObj);

                    // The id is parsed again in this branch. A bad value throws into the outer
                    // catch.
                    int billNumberId = Convert.ToInt32(paramObj["billnumberid"]);
                    var orderInfo = GetBillIndexInfo(dbHelper, billNumberId);

                    if (orderInfo == null)
                    {
                        returnValue["type"] = "-99";
                        returnValue["message"] = "没有找到原单,验收失败请重试！";
                        return returnValue;
                    }

                    // As with acceptance, billnumberid -1 marks a new bill. flag is set to "0"
                    // here, unlike the "1" used on the acceptance path.
                    paramObj["flag"] = "0";
                    paramObj["billnumberid"] = -1;
                    paramObj["billtype"] = billType;
                    paramObj["qty"] = paramObj.GetValue<string>("pos_qty");
                    paramObj["etypeid"] = paramObj.GetValue<string>("pos_etypeid");
                    paramObj["billdate"] = paramObj.GetValue<string>("pos_billdate");
                    paramObj["efullname"] = paramObj.GetValue<string>("pos_efullname");


                    //门店退货单获取配送单是订单里面的信息
                    paramObj["dtypeid"] = orderInfo["DtypeId"];
                    paramObj["stypeid"] = orderInfo["StypeId"];

                    paramObj["rate"] = 1m;//切换单位暂时没有
                    // The stocks are swapped relative to the original: goods leave the original
                    // receiving stock (InKtypeId) and return to the original sender (KtypeId).
                    paramObj["ktypeidout"] = orderInfo["InKtypeId"];
                    paramObj["ktypeidin"] = orderInfo["KtypeId"];

                    paramObj["billcode"] = billCode;
                    paramObj["cid"] = "1";

                    // The receiving stock's name is looked up by the original InKtypeId. An absent
                    // value queries for "0" and yields "" when no row matches.
                    paramObj["kfullnamein"] = this.GetTypeId(dbHelper, "fullname", "stock", "typeid", orderInfo.GetValue<string>("InKtypeId", "0"));//收货方的分店

                    paramObj["posid"] = paramObj.GetValue<int>("posid", 0);
                    var details = (ArrayList)paramObj["details"];

                    IHashObjectList tempHashObjList = new HashObjectList();
                    IHashObjectList detailList = GetBillDetailInfo(dbHelper, billNumberId);
                    // Lines are matched by pos_id as in acceptance, but lines with qty ≤ 0 are
                    // skipped, so unreturned lines are left out. No serial or batch check runs on
                    // this path.
                    foreach (HashObject item in details)
                    {
                        foreach (HashObject item1 in detailList)
                        {
                            if (item1.GetValue<int>("ID") == item.GetValue<int>("pos_id"))
                            {
                                decimal qty = item.GetValue<decimal>("pos_qty");
                                if (qty <= 0)
                                {
                                    continue;
                                }

                                decimal price = Convert.ToDecimal(item1["Price"]);
                                decimal mUnitRate = item1.GetValue<decimal>("MUnitRate", 1);
                                if (mUnitRate == 0)
                                    mUnitRate = 1;
                                item1["qty"] = qty;
                                // A missing or 0 MUnitRate is treated as 1. For example, qty 6 at
                                // rate 3 gives MQty 2.00, and price 2.5 gives total 15.00.
                                item1["MQty"] = AppUtils.Round(qty / mUnitRate, 2);
                                item1["total"] = AppUtils.Round(qty * price, 2);
                                item1["price"] = price;
                                item1["typeid"] = item1["PtypeId"];
                                item1["itemid"] = item1["ItemID"];

                                item1["DeliveryID"] = item.GetValue<int>("pos_id");

                                // The stock and cargo columns are swapped with no fallback names,
                                // so stored rows must carry ktypeidin/ktypeidout and
                                // CargoIDin/CargoIDout.
                                item1["ktypeid"] = item1.GetValue<string>("ktypeidin");//门店退货用ktypeidin
                                item1["ktypeid2"] = item1.GetValue<string>("ktypeidout");
                                item1["outktypeid"] = item1["ktypeidin"];//门店退货用ktypeidin
                                item1["OutCargoId"] = item1["CargoIDin"];
                                item1["inktypeid"] = item1["ktypeidout"];
                                item1["InCargoId"] = item1["CargoIDout"];

                                // The unit ids are copied to the key spelling the helper reads,
                                // and the product name is looked up per line by PtypeId.
                                item1["UnitId"] = item1["UnitID"];
                                item1["MUnitId"] = item1["MUnitID"];
                                item1["fullname"] = this.GetTypeId(dbHelper, "fullname", "ptype", "typeid", item1["PtypeId"].ToString());
                                tempHashObjList.Add(item1);
                            }
                        }
                    }

                    paramObj["details"] = tempHashObjList;

                    UserInfo.ConnectionString = conStr;
                    DeliveryBackBillHelper sHelper = new DeliveryBackBillHelper(dbHelper, 0);
                    retbList = sHelper.SaveBill(paramObj);
                }
                returnValue["type"] = "ok";
                string message = string.Format("门店配送退货单【{0}】生成成功！", billCode);
                // On failure only a generic message reaches the client; the helper's message is
                // logged.
                if (retbList[0]["type"].ToString() == "error" || !retbList[0].ContainsKey("billnumberid"))
                {
                    returnValue["type"] = "error";
                    message = "门店配送退货单保存失败，请重试！";
                    Log.Error(retbList[0]["message"]);
                }
                returnValue["message"] = message;
            }
            catch (Exception error)
            {
                returnValue["type"] = "-99";
                returnValue["message"] = "门店配送退货单保存失败，请重试！";
                Log.Error(error.ToString());
            }
            return returnValue;
        }
        #endregion
    }
}
