/*
 * Talks to the online shop's HTTP endpoint. Every call goes through CallAPI, which serializes a
 * request to JSON, and WDShopMethodAPI, which posts it as a form with the method name and returns
 * the parsed reply. A negative code means failure: the sync methods turn it into false, the
 * download methods into an exception, and some calls ignore the reply. Product and partner sync
 * first read rows from the database by a comma-separated ID list through SelectByIds.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using Carpa.Web.Script;

namespace CarpaServer.WdShop
{
    /// <summary>
    /// 网店（旺店通）接口：ERP 的商品、往来单位、库存与单据同步到网店，网店地址由配置 WdShopApiUrl 给出
    /// </summary>
    public static class WDAppUtils
    {
        /// <summary>网店接口的方法名</summary>
        public enum MethodName
        {
            /// <summary>
            /// Member names are sent as-is through ToString, so renaming one changes the method
            /// name the shop receives.
            /// </summary>
            UploadPreOrder,
            DownloadPreOrder,
            ProductInfoSync,
            ProductStockSync,
            ProductStockDownLoad,
            ProductDownLoad,
            BtypeInfoSync,
            BtypeInfoDelSync,
            BillDelSync,
            DeleteSuperInfo
        }

        /// <summary>
        /// 调网店接口 url（null 时为配置的 WdShopApiUrl）：p 的 requestContent 为请求内容（JSON），返回网店的应答；未配置网店或调用出错时 code 为 -1
        /// </summary>
        public static HashObject WDShopMethodAPI(IHashObject p, MethodName method, string url)
        {
            HashObject result = new HashObject();
            // An explicit url wins; only null falls back to config, and an empty string still
            // takes the not-configured branch.
            url = url ?? ConfigurationManager.AppSettings["WdShopApiUrl"];
            if (string.IsNullOrEmpty(url))
            {
                result["code"] = -1;
                result["message"] = "未配置网店接口地址！";
                return result;
            }
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    NameValueCollection form = new NameValueCollection();
                    form["method"] = method.ToString();
                    form["requestContent"] = Convert.ToString(p["requestContent"]);
                    // UploadValues sends the form as a POST, and the reply bytes are decoded as
                    // UTF-8 before deserializing.
                    string answer = Encoding.UTF8.GetString(client.UploadValues(url, form));
                    HashObject ro = Carpa.Web.Ajax.JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(answer);
                    // If the reply deserializes to null, the empty result is returned, so callers
                    // read code as their default 0, which they treat as success.
                    return ro ?? result;
                }
            }
            catch (WebException e)
            {
                result["code"] = -1;
                result["message"] = e.Message;
                return result;
            }
        }

        /// <summary>
        /// Always uses the configured URL; the whole request object is serialized into
        /// requestContent.
        /// </summary>
        internal static HashObject CallAPI(MethodName method, object request)
        {
            IHashObject p = new HashObject();
            p["requestContent"] = Carpa.Web.Ajax.JavaScriptSerializer.CreateInstance().Serialize(request, Carpa.Web.Ajax.JavaScriptSerializer.SerializationFormat.JSON);
            return WDShopMethodAPI(p, method, null);
        }

        private static IHashObjectList SelectByIds(string sql, string typeIds)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@TypeIDs", typeIds);
                return dbHelper.Select(sql);
            }
        }

        /// <summary>
        /// 资料搬移到 parId 下后，清除网店服务器端缓存的该类资料
        /// </summary>
        public static void DeleteSuperInfo(string parId, string dbName)
        {
            // Returns without calling the shop when UserConfig.iswd is false; the reply is
            // ignored.
            if (!UserConfig.iswd) return;
            HashObject request = new HashObject();
            request["parid"] = parId;
            request["dbname"] = dbName;
            CallAPI(MethodName.DeleteSuperInfo, request);
        }

        /// <summary>把商品（逗号分隔的 ID）同步到网店</summary>
        public static bool ProductInfoSync(string ptypeIds)
        {
            HashObject request = new HashObject();
            request["products"] = SelectByIds("SELECT * FROM ptype WHERE typeId IN (SELECT a FROM dbo.f_split(@TypeIDs,','))", ptypeIds);
            // True for code 0 or above, which includes a reply with no code at all.
            return CallAPI(MethodName.ProductInfoSync, request).GetValue<int>("code", 0) >= 0;
        }

        /// <summary>把商品的库存数量同步到网店</summary>
        public static void Kuncun(string ptypeIds, bool needRefreshInWidget, string connectionString)
        {
            // Reads through the supplied connection string instead of AppUtils.CreateDbHelper.
            using (DbHelper dbHelper = new DbHelper(connectionString))
            {
                dbHelper.AddParameter("@TypeIDs", ptypeIds);
                HashObject request = new HashObject();
                // Quantities are summed over all warehouses per product, e.g. 5 in one warehouse
                // and 3 in another send 8.
                request["stocks"] = dbHelper.Select("SELECT PtypeId, SUM(Qty) AS Qty FROM GOODSSTOCKS_QTY WHERE PtypeId IN (SELECT a FROM dbo.f_split(@TypeIDs,',')) GROUP BY PtypeId");
                request["refresh"] = needRefreshInWidget;
                // The shop's reply is not checked here.
                CallAPI(MethodName.ProductStockSync, request);
            }
        }

        /// <summary>该单据是否由网店订单生成</summary>
        public static bool isWdOrder(string billNumberId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@BillNumberId", billNumberId);
                // Any number of matching WdOrder rows above zero counts as true.
                return Convert.ToInt32(dbHelper.ExecuteScalerSQL("SELECT COUNT(1) FROM dbo.WdOrder WHERE BillNumberId=@BillNumberId")) > 0;
            }
        }

        /// <summary>单据删除后通知网店（各行有 BillNumberId、BillType）</summary>
        public static void WdSyncDeleteInfo(IHashObjectList bills)
        {
            HashObject request = new HashObject();
            request["bills"] = bills;
            CallAPI(MethodName.BillDelSync, request);
        }

        /// <summary>从网店下载商品</summary>
        public static IHashObjectList PtypeInfoDownLoad()
        {
            HashObject ro = CallAPI(MethodName.ProductDownLoad, new HashObject());
            if (ro.GetValue<int>("code", 0) < 0) throw new Exception(ro.GetValue<string>("message", ""));
            HashObjectList items = new HashObjectList();
            // A missing items list gives an empty result; each entry is cast to IHashObject, so a
            // non-hash entry throws InvalidCastException.
            foreach (object item in ro.GetValue<IList>("items") ?? new ArrayList()) items.Add((IHashObject)item);
            return items;
        }

        /// <summary>把往来单位（逗号分隔的 ID）同步到网店</summary>
        public static bool BtypeInfoSync(string btypeIds)
        {
            HashObject request = new HashObject();
            request["btypes"] = SelectByIds("SELECT * FROM btype WHERE typeId IN (SELECT a FROM dbo.f_split(@TypeIDs,','))", btypeIds);
            return CallAPI(MethodName.BtypeInfoSync, request).GetValue<int>("code", 0) >= 0;
        }

        /// <summary>删除已同步到网店的往来单位</summary>
        public static bool BtypeInfoDelSync(IList btypes)
        {
            HashObject request = new HashObject();
            request["btypes"] = btypes;
            // The list is passed through unchanged and serialized exactly as given.
            return CallAPI(MethodName.BtypeInfoDelSync, request).GetValue<int>("code", 0) >= 0;
        }
    }
}
