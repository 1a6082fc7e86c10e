/*
 * Builds the data for a waybill print page and exchanges order data with an external
 * electronic-order API to get printable HTML templates. Initialize fills initData from a saved
 * BillExpressage row for the bill. When the id is "-1" or no row is found, it fills initData from
 * ktype sender details, the company name, btype recipient details and page parameters instead. It
 * also publishes the list of non-deleted Express rows and today's date. ConnectKDApi sends the
 * client's data, raises small font sizes in each returned template and caches each template per
 * session under a fresh id. ClearPrintCache drops everything cached for the session.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Expressage
{
    /// <summary>
    /// 物流打印
    /// </summary>
    public class ExpressInfoPrintService : PageService
    {
        /// <summary>
        /// Runs when the page is built and fills the Context values the page reads: initData,
        /// expressData and minDate.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Starts from the initData passed by the client, or an empty HashObject, so any
            // incoming keys that are not overwritten below reach the page unchanged.
            IHashObject initData = PageParams.GetValue<IHashObject>("initData", new HashObject());
            // The bill lookup is always made, but its result is ignored when billnumberid is "-1";
            // an empty id simply matches on an empty vchcode.
            IHashObject billInfo = getExpressBillInfo(PageParams.GetValue<string>("billnumberid", ""));
            // Count is above zero only when getExpressBillInfo found a row, and then it has set
            // every key read below.
            if (PageParams.GetValue<string>("billnumberid", "") != "-1" && billInfo.Count > 0)
            {
                var billInfoHash = billInfo;
                // Each value was already turned into a string by getExpressBillInfo, with database
                // nulls as empty strings, so a saved bill is shown exactly as stored.
                initData["jName"] = billInfoHash["jName"].ToString();
                initData["jPostal"] = billInfoHash["jPostal"].ToString();
                initData["jDWName"] = billInfoHash["jDWName"].ToString();
                initData["jAddress_sheng"] = billInfoHash["jAddress_sheng"].ToString();
                initData["jAddress_shi"] = billInfoHash["jAddress_shi"].ToString();
                initData["jAddress_qu"] = billInfoHash["jAddress_qu"].ToString();
                initData["jAddress"] = billInfoHash["jAddress"].ToString();
                initData["jPhone"] = billInfoHash["jPhone"].ToString();
                initData["jTel"] = billInfoHash["jTel"].ToString();
                initData["sName"] = billInfoHash["sName"].ToString();
                initData["sPostal"] = billInfoHash["sPostal"].ToString();
                initData["sDWName"] = billInfoHash["sDWName"].ToString();
                initData["sAddress_sheng"] = billInfoHash["sAddress_sheng"].ToString();
                initData["sAddress_shi"] = billInfoHash["sAddress_shi"].ToString();
                initData["sAddress_qu"] = billInfoHash["sAddress_qu"].ToString();
                initData["sAddress"] = billInfoHash["sAddress"].ToString();
                initData["sPhone"] = billInfoHash["sPhone"].ToString();
                initData["sTel"] = billInfoHash["sTel"].ToString();
                initData["goodsName"] = billInfoHash["goodsName"].ToString();
                initData["goodsQuantity"] = billInfoHash["goodsQuantity"].ToString();
                initData["goodsCode"] = billInfoHash["goodsCode"].ToString();
                initData["goodsPrice"] = billInfoHash["goodsPrice"].ToString();
                initData["goodsWeight"] = billInfoHash["goodsWeight"].ToString();
                initData["goodsVol"] = billInfoHash["goodsVol"].ToString();
                initData["goodsDesc"] = billInfoHash["goodsDesc"].ToString();
                initData["weight"] = billInfoHash["weight"].ToString();
                initData["volume"] = billInfoHash["volume"].ToString();
                initData["remark"] = billInfoHash["remark"].ToString();
                initData["payType"] = billInfoHash["payType"].ToString();
                initData["isNotice"] = billInfoHash["isNotice"].ToString();
                initData["logisticCode"] = billInfoHash["logisticCode"].ToString();
                initData["cost"] = billInfoHash["cost"].ToString();
                initData["otherCost"] = billInfoHash["otherCost"].ToString();
                initData["wlType"] = billInfoHash["wlType"].ToString();
                initData["startDate"] = billInfoHash["startDate"].ToString();
                initData["startDateTime"] = billInfoHash["startDateTime"].ToString();
                initData["endDate"] = billInfoHash["endDate"].ToString();
                initData["endDateTime"] = billInfoHash["endDateTime"].ToString();
                initData["printType"] = billInfoHash["printType"].ToString();
                initData["thrOrderCode"] = billInfoHash["thrOrderCode"].ToString();
                initData["TemplateSize"] = billInfoHash["TemplateSize"].ToString();
            }
            else
            {
                // No saved bill: the sender unit name is the company name, which is empty when the
                // btype row is missing.
                var jDWName = getCompanyInfo();
                // getKtypeInfo always returns all eight keys, with empty strings when the id is
                // empty or no row comes back, so the ToString calls below always have a value.
                IHashObject jKtypeInfo = getKtypeInfo(PageParams.GetValue<string>("ktypeid", ""));
                initData["jName"] = jKtypeInfo["linkman"].ToString();
                initData["jPostal"] = jKtypeInfo["postcode"].ToString();
                initData["jDWName"] = jDWName;
                initData["jAddress_sheng"] = jKtypeInfo["sheng"].ToString();
                initData["jAddress_shi"] = jKtypeInfo["shi"].ToString();
                // The lookup's "xian" column fills the third address level, "qu", on the form.
                initData["jAddress_qu"] = jKtypeInfo["xian"].ToString();
                initData["jAddress"] = jKtypeInfo["add"].ToString();
                initData["jPhone"] = jKtypeInfo["mobile"].ToString();
                initData["jTel"] = jKtypeInfo["tel"].ToString();
                // getBtypeInfo returns the same key names as getKtypeInfo, so sender and recipient
                // are filled the same way.
                IHashObject sBtypeInfo = getBtypeInfo(PageParams.GetValue<string>("btypeid", ""));
                initData["sName"] = sBtypeInfo["linkman"].ToString();
                initData["sPostal"] = sBtypeInfo["postcode"].ToString();
                // The recipient unit name comes from the bfullname page parameter, not from the
                // btype lookup.
                initData["sDWName"] = PageParams.GetValue<string>("bfullname", "");
                initData["sAddress_sheng"] = sBtypeInfo["sheng"].ToString();
                initData["sAddress_shi"] = sBtypeInfo["shi"].ToString();
                initData["sAddress_qu"] = sBtypeInfo["xian"].ToString();
                initData["sAddress"] = sBtypeInfo["add"].ToString();
                initData["sPhone"] = sBtypeInfo["mobile"].ToString();
                initData["sTel"] = sBtypeInfo["tel"].ToString();
                initData["goodsName"] = PageParams.GetValue<string>("ptypelist", "");
                initData["goodsCode"] = PageParams.GetValue<string>("ptypecodelist", "");
                // This branch writes a "quantity" key from wjsl, which the saved-bill branch never
                // sets, and fills goodsQuantity separately from qty.
                initData["quantity"] = PageParams.GetValue<string>("wjsl", "");
                // Price and quantity default to "0" rather than an empty string when the
                // parameters are absent.
                initData["goodsPrice"] = PageParams.GetValue<string>("ntaxtotal", "0");
                initData["goodsQuantity"] = PageParams.GetValue<string>("qty", "0");
                initData["logisticCode"] = PageParams.GetValue<string>("logisticCode", "");
            }
            // Weight, volume, cost, dates and similar fields are not set on this path, so they
            // keep whatever the client sent in initData.
            Context["initData"] = initData;
            Context["expressData"] = GetExpressInfo();
            // Server local date as year-month-day with dashes.
            Context["minDate"] = DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 获取快递订单
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        private IHashObject getExpressBillInfo(string billnumberid)
        {
            // Returned empty when no row matches; Initialize relies on this emptiness to choose
            // the fallback path.
            IHashObject info = new HashObject();
            using (DbHelper DB = AppUtils.CreateDbHelper())
            {
                // The id is passed as a parameter, not spliced into the SQL text.
                DB.AddParameter("@vchcode", billnumberid);
                // Only the first row returned is used if several rows share the same vchcode.
                DataRow dr = DB.ExecuteFirstRowSQL("select top 1 * from BillExpressage where vchcode = @vchcode");
                if (dr != null)
                {
                    // A DBNull column turns into an empty string through ToString, so null columns
                    // never put nulls into info.
                    info["jName"] = dr["jName"].ToString();
                    info["jPostal"] = dr["jPostal"].ToString();
                    info["jDWName"] = dr["jDWName"].ToString();
                    info["jAddress_sheng"] = dr["jAddress_sheng"].ToString();
                    info["jAddress_shi"] = dr["jAddress_shi"].ToString();
                    info["jAddress_qu"] = dr["jAddress_qu"].ToString();
                    info["jAddress"] = dr["jAddress"].ToString();
                    info["jPhone"] = dr["jPhone"].ToString();
                    info["jTel"] = dr["jTel"].ToString();
                    info["sName"] = dr["sName"].ToString();
                    info["sPostal"] = dr["sPostal"].ToString();
                    info["sDWName"] = dr["sDWName"].ToString();
                    info["sAddress_sheng"] = dr["sAddress_sheng"].ToString();
                    info["sAddress_shi"] = dr["sAddress_shi"].ToString();
                    info["sAddress_qu"] = dr["sAddress_qu"].ToString();
                    info["sAddress"] = dr["sAddress"].ToString();
                    info["sPhone"] = dr["sPhone"].ToString();
                    info["sTel"] = dr["sTel"].ToString();
                    info["goodsName"] = dr["goodsName"].ToString();
                    info["goodsQuantity"] = dr["goodsQuantity"].ToString();
                    info["goodsCode"] = dr["goodsCode"].ToString();
                    info["goodsPrice"] = dr["goodsPrice"].ToString();
                    info["goodsWeight"] = dr["goodsWeight"].ToString();
                    info["goodsVol"] = dr["goodsVol"].ToString();
                    info["goodsDesc"] = dr["goodsDesc"].ToString();
                    info["weight"] = dr["weight"].ToString();
                    info["volume"] = dr["volume"].ToString();
                    info["remark"] = dr["remark"].ToString();
                    info["payType"] = dr["payType"].ToString();
                    info["isNotice"] = dr["isNotice"].ToString();
                    info["logisticCode"] = dr["logisticCode"].ToString();
                    info["cost"] = dr["cost"].ToString();
                    info["otherCost"] = dr["otherCost"].ToString();
                    info["wlType"] = dr["wlType"].ToString();
                    info["startDate"] = dr["startDate"].ToString();
                    info["startDateTime"] = dr["startDateTime"].ToString();
                    info["endDate"] = dr["endDate"].ToString();
                    info["endDateTime"] = dr["endDateTime"].ToString();
                    info["printType"] = dr["printType"].ToString();
                    info["thrOrderCode"] = dr["thrOrderCode"].ToString();
                    info["TemplateSize"] = dr["TemplateSize"].ToString();

                }
            }
            return info;
        }

        /// <summary>
        /// 获取公司信息
        /// </summary>
        /// <returns></returns>
        private string getCompanyInfo()
        {
            // Stays empty when no row matches.
            string result = string.Empty;
            using (DbHelper DB = AppUtils.CreateDbHelper())
            {
                // The typeid is a fixed literal in the query; the first returned row's fullname is
                // used.
                DataRow dr = DB.ExecuteFirstRowSQL("select fullname from btype where typeid = '00000'");
                if (dr != null)
                    result = dr["fullname"].ToString();
            }
            return result;
        }

        /// <summary>
        /// 获取门店信息
        /// </summary>
        /// <param name="ktypeid"></param>
        /// <returns></returns>
        private IHashObject getKtypeInfo(string ktypeid)
        {
            // Every key is pre-filled with an empty string so callers can read all eight keys even
            // when nothing is found.
            IHashObject info = new HashObject();
   
            info["linkman"] = "";
            info["postcode"] = "";
            info["sheng"] = "";
            info["shi"] = "";
            info["xian"] = "";
            info["add"] = "";
            info["mobile"] = "";
            info["tel"] = "";

            // With an empty id the database is not touched and the empty defaults are returned.
            if (!string.IsNullOrEmpty(ktypeid))
            {
                using (DbHelper DB = AppUtils.CreateDbHelper())
                {
                    DB.AddParameter("@ktypeid", ktypeid);
                    // Runs the stored procedure and keeps only its first row.
                    DataRow dr = DB.ExecuteFirstRowSQL("exec Web_QueryExpress_Stock @ktypeid");
                    if (dr != null)
                    {
                        info["linkman"] = dr["linkman"].ToString();
                        info["postcode"] = dr["postcode"].ToString();
                        info["sheng"] = dr["sheng"].ToString();
                        info["shi"] = dr["shi"].ToString();
                        info["xian"] = dr["xian"].ToString();
                        info["add"] = dr["add"].ToString();
                        info["mobile"] = dr["mobile"].ToString();
                        info["tel"] = dr["tel"].ToString();
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        private IHashObject getBtypeInfo(string btypeid)
        {
            // Same empty-string defaults as getKtypeInfo, so the two results share one shape.
            IHashObject info = new HashObject();

            info["linkman"] = "";
            info["postcode"] = "";
            info["sheng"] = "";
            info["shi"] = "";
            info["xian"] = "";
            info["add"] = "";
            info["mobile"] = "";
            info["tel"] = "";

            // An empty id skips the database and returns the defaults.
            if (!string.IsNullOrEmpty(btypeid))
            {
                using (DbHelper DB = AppUtils.CreateDbHelper())
                {
                    DB.AddParameter("@btypeid", btypeid);
                    DataRow dr = DB.ExecuteFirstRowSQL(@"exec Web_QueryExpress_Btype @btypeid");
                    if (dr != null)
                    {
                        // The procedure's column names differ (linkman1, telandaddress,
                        // linkmobile1, tel1). They are mapped onto the shared key names so
                        // Initialize can read both lookups alike.
                        info["linkman"] = dr["linkman1"].ToString();
                        info["postcode"] = dr["postcode"].ToString();
                        info["sheng"] = dr["sheng"].ToString();
                        info["shi"] = dr["shi"].ToString();
                        info["xian"] = dr["xian"].ToString();
                        info["add"] = dr["telandaddress"].ToString();
                        info["mobile"] = dr["linkmobile1"].ToString();
                        info["tel"] = dr["tel1"].ToString();
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Returns id and name of every Express row not marked deleted; Initialize places this list
        /// in Context as expressData.
        /// </summary>
        public IHashObjectList GetExpressInfo()
        {
            string sql = "select id,name from Express where deleted = 0";
            using (DbHelper DB = AppUtils.CreateDbHelper())
            {
                return DB.Select(sql);
            }
        }

        /// <summary>
        /// Client-callable. The result always carries success and reason, and carries printData
        /// only when the API reports success.
        /// </summary>
        [NeedSyncProxy]
        [WebMethod]
        public IHashObject ConnectKDApi(IHashObject data)
        {
            IHashObject result = new HashObject();

            // Looks up the API account settings for the current user; a null result ends the call
            // at once with a failure message and no API request.
            IHashObject KDApi = new KDBirdInfoService().GetInfo(UserInfo.UserID);

            if (null == KDApi)
            {
                result["success"] = false;
                result["reason"] = "请先设置快递鸟账号信息!";
                return result;
            }
            // The account's businessId and appKey travel with the client's raw data object into
            // the request.
            KdApiEOrder api = new KdApiEOrder(KDApi["businessId"].ToString(), KDApi["appKey"].ToString(), data);
            string json = api.orderTracesSubByJson();
            JavaScriptSerializer serializer = JavaScriptSerializer.CreateInstance();
            // The JSON reply is read into WLRsultEntity, whose Success and Reason are copied to
            // the result as they are.
            var obj = serializer.Deserialize<WLRsultEntity>(json);

            result["success"] = obj.Success;
            result["reason"] = obj.Reason;
            if (obj.Success)
            {
                // printData holds one entry per template. Each entry holds the cache id and
                // session id the client needs to fetch that template's HTML.
                IHashObjectList printData = new HashObjectList();
                IHashObject htmlToprintObj = new HashObject();
                // Format "N" gives 32 hex digits without dashes, unique enough to key each
                // template within the session cache.
                string htmlStrid = Guid.NewGuid().ToString("N");
                // The template HTML stays on the server in the session cache; only its id goes
                // back to the client.
                SessionCacheManager.Add(Session.SessionID, htmlStrid, SetMinFontSize(obj.PrintTemplate));
                htmlToprintObj["htmlStrId"] = htmlStrid;
                htmlToprintObj["sessionId"] = Session.SessionID;
                printData.Add(htmlToprintObj);

                // The main template is always the first entry. Sub-templates follow in the order
                // SubPrintTemplates lists them, each with its own id.
                if (obj.SubCount > 0)
                {
                    foreach (var str in obj.SubPrintTemplates)
                    {
                        IHashObject subhtmlToprintObj = new HashObject();
                        string subhtmlStrid = Guid.NewGuid().ToString("N");
                        SessionCacheManager.Add(Session.SessionID, subhtmlStrid, SetMinFontSize(str));
                        subhtmlToprintObj["htmlStrId"] = subhtmlStrid;
                        subhtmlToprintObj["sessionId"] = Session.SessionID;
                        printData.Add(subhtmlToprintObj);
                    }
                }
                // Set only on success; a failed call returns success and reason alone.
                result["printData"] = printData;
            }
            return result;
        }

        /// <summary>
        /// 设置最小字体大小
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string SetMinFontSize(string str)
        {
            // Any exception, such as a null template string, is swallowed and the input is
            // returned unchanged.
            try
            {
                // Matches exactly two digits followed by "px;". For example, "10px;" is matched,
                // while "9px;" has one digit and is never changed.
                Regex rg = new Regex("\\d\\dpx;");
                var strArr = rg.Matches(str);
                // Matches are taken from the original text, and Replace swaps every occurrence at
                // once. A repeated size such as "11px;" is therefore replaced on its first match,
                // and later matches find nothing left to replace.
                foreach (var item in strArr)
                {
                    var num = item.ToString();
                    // The regex guarantees the first two characters are digits, so the parse
                    // succeeds. For example, "12px;" gives 12, which is below 13, so it becomes
                    // "13px;", while "14px;" is left as is.
                    if (int.Parse(num.Substring(0, 2)) < 13)
                    {
                        str = str.Replace(item.ToString(), "13px;");
                    }
                }
            }
            catch { 
            }
            // Returns the string with every matched size below 13 raised to 13px.
            return str;
        }

        [NeedSyncProxy]
        [WebMethod]
        public void ClearPrintCache() 
        {
            // Removes every cached template for this session, including those from earlier
            // ConnectKDApi calls.
            SessionCacheManager.Clear(Session.SessionID);
        }
    }
}
