/*
 * Serves WdShop API calls for the ERP. A key/value settings table is loaded into a hash, and the
 * static properties read their values from it. UploadPreOrder reads each listed sales bill and its
 * lines and builds pre-order JSON in batches of up to 50 bills. It sends each batch through
 * WDAppUtils and marks the bills that succeed as uploaded in BillIndex. GetPreOrderByOrderId
 * fetches a single pre-order the same way. Both API methods return erpcode -1 when the isuse1688
 * setting is 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.WdShop
{
    /// <summary>
    /// 为ERP服务的旺店通API
    /// </summary>
    public static class WdShopAPIforERP
    {
        /// <summary>
        /// Cached settings, filled only by IniWdShopBaseInfo; while this is null, every property
        /// read queries WdShopBaseInfo again.
        /// </summary>
        private static IHashObject _wdShopBaseInfo;
        public static IHashObject WdShopBaseInfo
        {
            get
            {
                return _wdShopBaseInfo == null ? GetWdShopBaseInfo() : _wdShopBaseInfo;
            }
        }

        public static int IsUse1688
        {
            get
            {
                return WdShopBaseInfo.GetValue("isuse1688", 0);
            }
        }

        public static string Dpl1688id
        {
            get
            {
                return WdShopBaseInfo.GetValue<string>("dpl1688id", "");
            }
        }

        public static string MarkerName
        {
            get
            {
                return WdShopBaseInfo.GetValue<string>("markername", "");
            }
        }

        /// <summary>
        /// When this is 1, detail lines use the second unit's name, id, quantity and price instead
        /// of the base unit's.
        /// </summary>
        public static int DpDw
        {
            get
            {
                return WdShopBaseInfo.GetValue("dpdw", 0);
            }
        }

        public static void IniWdShopBaseInfo()
        {
            _wdShopBaseInfo = GetWdShopBaseInfo();
        }

        /// <summary>
        /// Each row becomes one entry keyed by its lowercased field name, and a duplicate field
        /// keeps the last row's value. The dmf value is also looked up as an Ac_Items nid; its
        /// FullName is stored as atypefullname and dmf is copied to atypenid. When no item matches,
        /// atypefullname is read from an empty hash.
        /// </summary>
        public static IHashObject GetWdShopBaseInfo()
        {
            using (DbHelper help = AppUtils.CreateDbHelper())
            {
                string sql = " SELECT field,value FROM WdShopBaseInfo ";
                IHashObjectList wdShopBaseInfoList = help.Select(sql);
                IHashObject wbInfo = new HashObject();
                foreach (IHashObject item in wdShopBaseInfoList)
                {
                    // The keys are lowercased so the properties' lowercase names match however the
                    // field is stored.
                    wbInfo[item.GetValue<string>("field").ToLower()] = item["value"];
                }
                help.AddParameter("@nid", Convert.ToString(wbInfo["dmf"]));
                IHashObject fullRow = help.SelectFirstRow("SELECT FullName FROM dbo.Ac_Items WHERE nid = @nid");
                if (fullRow == null)
                {
                    fullRow = new HashObject();
                }
                IHashObject atypeInfo = fullRow;
                wbInfo["atypefullname"] = atypeInfo.GetValue<string>("fullname");
                wbInfo["atypenid"] = wbInfo["dmf"];
                return wbInfo;
            }
        }

        /// <summary>
        /// BillNumberIds is a comma-separated id list, e.g. ",101,102," is handled as 101 and 102.
        /// </summary>
        public static IHashObject UploadPreOrder(string BillNumberIds)
        {
            IHashObject oResult = new HashObject();
            if (IsUse1688 == 0)
            {
                oResult["erpcode"] = -1;
                oResult["wdmessage"] = "未启用1688订单上传功能，不能上传！";
                return oResult;

            }
            // Trim removes outer commas; an empty inner entry such as the one in "1,,2" fails
            // TryParse and is skipped.
            string[] ckDhs = BillNumberIds.Trim(',').Split(',');
            // index is one more than the number of bills in the current batch, so a batch is sent
            // once index passes 50 (after 50 bills) or at the last id.
            int index = 1;
            HashObjectList pres = new HashObjectList();
            IHashObjectList errorMsgs = new HashObjectList();
            IHashObjectList succeedMsgs = new HashObjectList();
            IHashObject preBillCodes = new HashObject();
            for (int i = 0; i < ckDhs.Length; i++)
            {
                String dh = ckDhs[i];
                long billNumberId;
                if (!long.TryParse(dh, out billNumberId))
                {
                    // A skipped entry normally continues; if it is the last entry and bills are
                    // pending, control jumps to sendBatch so the final batch is still sent.
                    if (i < ckDhs.Length - 1 || pres.Count == 0) continue;
                    goto sendBatch;
                }
                IHashObject bill;
                IHashObjectList detaiList;
                using (DbHelper help = AppUtils.CreateDbHelper())
                {
                    // If the bill already has a WdShopBillRelation row, the query looks up
                    // BillNumberId 0 instead of the bill itself. Otherwise only non-red bills not
                    // yet uploaded are returned, with totalinmoney set to NTotalMoney minus
                    // NPreferenceMoney. The id is inserted only after it has parsed as a long.
                    bill = help.SelectFirstRow(string.Format(
    @"IF EXISTS (SELECT TOP 1 1 FROM dbo.WdShopBillRelation WHERE Billnumberid = {0})
SELECT BillNumberId,BillCode,totalinmoney,PayOnTheSpot FROM dbo.BillIndex WHERE BillNumberId = 0
ELSE
SELECT BillNumberId,BillCode,NTotalMoney-NPreferenceMoney AS totalinmoney,PayOnTheSpot FROM dbo.BillIndex WHERE RedWord=0 AND uploadpreorder = 0  AND BillNumberId = {0}",
billNumberId));
                    if (bill == null || bill.Count < 1)
                    {
                        if (i < ckDhs.Length - 1 || pres.Count == 0) continue;
                        goto sendBatch;
                    }
                    // Mprice is the unit price times MUnitRate, i.e. the price per second unit.
                    detaiList = help.Select(string.Format(
@"SELECT	p.Pid,p.FullName,s.UnitID,pu1.FullName AS unit,s.MUnitID,pu2.FullName AS munit,s.Qty,s.MQty
		    ,s.NSalePrice AS price,s.NSalePrice * s.MUnitRate AS Mprice,s.IsCombined,s.ItemID,item.fullname AS itemname,s.comment
    FROM dbo.SaleBill s 
    LEFT JOIN dbo.ptype p ON p.typeId = s.PtypeId 
    LEFT JOIN dbo.PType_Units pu1 ON pu1.UnitsId = s.UnitID
    LEFT JOIN dbo.PType_Units pu2 ON pu2.UnitsId = s.MUnitID
    LEFT JOIN dbo.vWeb_ItemIDByIsCombined item ON item.id = s.ItemID AND item.iscombined = s.IsCombined
    WHERE S.BillNumberId = {0}",
billNumberId));
                }
                // Maps the bill code back to its id string so that API results, which are keyed by
                // preordercode, can update the right BillIndex row.
                preBillCodes[bill.GetValue<string>("billcode")] = dh;
                HashObjectList details = new HashObjectList();
                foreach (HashObject item in detaiList)
                {
                    IHashObject detail = new HashObject();
                    string unitName = item.GetValue<string>("unit");
                    string goodsId = item.GetValue<string>("pid");
                    string wUnitName = item.GetValue<string>("unit");
                    string wUnitId = "";
                    int dgmaxbuycount = item.GetValue<int>("qty");
                    // Prices are sent as whole cents, with the fraction cut off: 12.345 becomes
                    // 1234.
                    int dgaoctionprice = (int)(item.GetValue<decimal>("price") * 100);
                    // For lines with an item, skuname is the item name with '/' changed to '_'
                    // plus the unit name, e.g. "Red/L" and "box" give "Red_Lbox". skuerpid joins
                    // pid, iscombined, itemid and unitid, e.g. "P1_1_7_2".
                    if (!string.IsNullOrEmpty(item.GetValue<string>("itemname","")))
                    {
                        unitName = item.GetValue<string>("itemname").Replace('/', '_') + item.GetValue<string>("unit");
                        goodsId = item.GetValue<string>("pid") + "_" + item.GetValue<string>("iscombined")
                            + "_" + item.GetValue<string>("itemid") + "_" + item.GetValue<string>("unitid");
                    }
                    if (WdShopBaseInfo.GetValue<int>("dpdw", 0) == 1)
                    {
                        wUnitName = item.GetValue<string>("munit");
                        // uniterpid stays empty when the second unit is the same as the base unit.
                        wUnitId = item.GetValue<string>("munitid") == item.GetValue<string>("unitid") ? "" : item.GetValue<string>("munitid");
                        dgmaxbuycount = item.GetValue<int>("mqty");
                        dgaoctionprice = (int)(item.GetValue<decimal>("mprice") * 100);
                    }
                    detail["goodsname"] = item["fullname"];
                    detail["goodserpid"] = item["pid"];
                    detail["skuname"] = unitName;
                    detail["skuerpid"] = goodsId;
                    detail["unitname"] = wUnitName;
                    detail["uniterpid"] = wUnitId;
                    detail["buyamount"] = dgmaxbuycount;
                    detail["auctionprice"] = dgaoctionprice;
                    // The line total is quantity times cents: 3 × 1250 = 3750.
                    detail["total"] = dgmaxbuycount * dgaoctionprice;
                    detail["remark"] = item["comment"];

                    details.Add(detail);
                }
                // The bill total in cents comes from BillIndex, not from the sum of the line
                // totals.
                int totalamount = (int)(bill.GetValue<decimal>("totalinmoney", 0) * 100);
                HashObject o2 = new HashObject();
                o2["preordercode"] = bill["billcode"];
                o2["markername"] = MarkerName;
                o2["logisticstype"] = 1;
                o2["postfee"] = 0;
                o2["totalamount"] = totalamount;
                o2["remark"] = "";
                o2["details"] = details;
                pres.Add(o2);
                index++;
                // Reached after each added bill, or by the goto for a skipped last entry.
                sendBatch:
                if (index > 50 || i == ckDhs.Length - 1)
                {
                    HashObject ro = new HashObject();
                    ro["eshopid"] = Dpl1688id;
                    ro["preorders"] = pres;

                    string requestContent = Carpa.Web.Ajax.JavaScriptSerializer.CreateInstance().Serialize(ro, Carpa.Web.Ajax.JavaScriptSerializer.SerializationFormat.JSON);

                    IHashObject p = new HashObject();
                    p["requestContent"] = requestContent;
                    // One API call is made per batch, with the serialized batch in requestContent.
                    IHashObject ro2 = WDAppUtils.WDShopMethodAPI(p, WDAppUtils.MethodName.UploadPreOrder, null);

                    // A negative code fails the whole batch: every bill code in it is recorded
                    // with the returned message.
                    if (ro2.GetValue<int>("code", 0) < 0)
                    {
                        #region 全部失败
                        foreach (var item in preBillCodes.Keys)
                        {
                            IHashObject errorMsg = new HashObject();
                            errorMsg["billcode"] = item;
                            errorMsg["message"] = ro2.GetValue<string>("message", "");
                            errorMsgs.Add(errorMsg.Clone());
                        }
                        #endregion
                    }
                    else
                    {
                        #region 成功与失败
                        // Each result item is handled on its own. An empty orderid is a failure.
                        // Otherwise the bill gets UploadPreOrder = 1 and its PreOrderId, which
                        // excludes it from later uploads through the uploadpreorder = 0 filter.
                        IList listData = ro2.GetValue<IList>("items");
                        using (DbHelper help = AppUtils.CreateDbHelper())
                        {
                            foreach (IHashObject item in listData)
                            {
                                String PreOrderId = item.GetValue<string>("orderid", "0");
                                String preordercode = item.GetValue<string>("preordercode");
                                if (string.IsNullOrEmpty(PreOrderId))
                                {
                                    IHashObject errorMsg = new HashObject();
                                    errorMsg["billcode"] = preordercode;
                                    errorMsg["message"] = item.GetValue<string>("message");
                                    errorMsgs.Add(errorMsg.Clone());
                                }
                                else
                                {
                                    // Quotes in PreOrderId are doubled because the value is
                                    // formatted directly into the SQL text.
                                    help.ExecuteNonQuerySQL(string.Format("UPDATE dbo.BillIndex SET UploadPreOrder = 1,PreOrderId='{1}' WHERE BillNumberId = {0}",
                                        preBillCodes[preordercode], PreOrderId.Replace("'", "''")));
                                    IHashObject success = new HashObject();
                                    success["billcode"] = preordercode;
                                    success["billnumberid"] = preBillCodes[preordercode];
                                    success["preorderid"] = PreOrderId;
                                    succeedMsgs.Add(success.Clone());
                                }
                            }
                        }
                        #endregion
                    }
                    // Batch state is reset after each send, while errorMsgs and succeedMsgs keep
                    // growing across batches.
                    pres = new HashObjectList();
                    preBillCodes = new HashObject();
                    index = 1;
                }
            }

            // The result is -2 if any bill failed, even when others succeeded. It is -3 when
            // nothing was sent or no result came back, and 0 when there were only successes.
            if (errorMsgs.Count > 0)
            {
                oResult["erpcode"] = -2;
                oResult["wdmessage"] = "部分单据上传预订单失败！";
            }
            else if (errorMsgs.Count == 0 && succeedMsgs.Count == 0)
            {
                oResult["erpcode"] = -3;
                oResult["wdmessage"] = "没有需要上传的单据！";
            }
            else
            {
                oResult["erpcode"] = 0;
                oResult["wdmessage"] = "上传预订单成功！";
            }
            oResult["errmsglist"] = errorMsgs;
            oResult["succeedmsglist"] = succeedMsgs;
            return oResult;
        }

        /// <summary>
        /// Requests one pre-order by id through DownloadPreOrder, using page 1 with a page size of
        /// 1.
        /// </summary>
        public static IHashObject GetPreOrderByOrderId(string preorderid)
        {
            IHashObject result = new HashObject();
            if (IsUse1688 == 0)
            {
                result["erpcode"] = -1;
                result["wdmessage"] = "未启用1688订单上传功能！";
                return result;

            }
            IHashObject row = new HashObject();
            row["page"] = 1;
            row["pagesize"] = 1;
            row["orderids"] = new List<string>() { preorderid };
            row["markername"] = MarkerName;
            row["eshopid"] = Dpl1688id;

            string requestContent = Carpa.Web.Ajax.JavaScriptSerializer.CreateInstance().Serialize(row, Carpa.Web.Ajax.JavaScriptSerializer.SerializationFormat.JSON);

            IHashObject p = new HashObject();
            p["requestContent"] = requestContent;
            HashObject ro = WDAppUtils.WDShopMethodAPI(p, WDAppUtils.MethodName.DownloadPreOrder, null);

            if (ro.GetValue<int>("code", 0) < 0)
            {
                result["erpcode"] = -2;
                result["wdmessage"] = ro["message"];
            }
            else
            {
                // On success, the first returned pre-order hash becomes the result, with
                // preorderid added and erpcode 1. An API error gives erpcode -2 instead.
                result = ro.GetValue<IList>("preorders")[0] as HashObject;
                result["preorderid"] = preorderid;
                result["erpcode"] = 1;
                result["wdmessage"] = "获取预订单信息成功。";
            }
            return result;
        }
    }
}
