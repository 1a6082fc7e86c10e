/*
 * Posts one electronic waybill request to the HTTP endpoint named by the KdApiEOrderUrl app
 * setting and returns the response body as a string. The data object is serialized to JSON once,
 * and that same text is both sent and signed with the app key. A missing URL or a WebException is
 * turned into a small JSON object with Success false and a Reason.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Expressage
{
    /// <summary>
    /// 快递鸟电子面单接口：面单数据（JSON）以商户ID与AppKey签名后提交到配置 KdApiEOrderUrl 给出的接口地址，返回接口的应答（JSON）
    /// </summary>
    public class KdApiEOrder
    {
        private readonly string businessId;
        private readonly string appKey;
        private readonly IHashObject data;

        public KdApiEOrder(string businessId, string appKey, IHashObject data)
        {
            this.businessId = businessId;
            this.appKey = appKey;
            this.data = data;
        }

        /// <summary>
        /// 提交电子面单，返回接口应答；未配置接口地址或调用出错时 Success 为 false，Reason 为原因
        /// </summary>
        public string orderTracesSubByJson()
        {
            string url = ConfigurationManager.AppSettings["KdApiEOrderUrl"];
            if (string.IsNullOrEmpty(url))
                return Fail("未配置快递鸟接口地址！");
            string requestData = JavaScriptSerializer.CreateInstance().Serialize(data, JavaScriptSerializer.SerializationFormat.JSON);
            NameValueCollection form = new NameValueCollection();
            form["RequestData"] = requestData;
            form["EBusinessID"] = businessId;
            form["RequestType"] = "1007";
            // The signature is computed over the exact requestData string placed in the form, so
            // the signed text and the sent text are identical.
            form["DataSign"] = Encrypt(requestData, appKey);
            form["DataType"] = "2";
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // UploadValues sends the form as a URL-encoded POST and returns the raw
                    // response bytes, which are decoded as UTF-8.
                    return Encoding.UTF8.GetString(client.UploadValues(url, form));
                }
            }
            catch (WebException e)
            {
                // Only WebException becomes a Fail result; other exception types propagate to the
                // caller.
                return Fail(e.Message);
            }
        }

        /// <summary>
        /// 签名：数据与AppKey相连后取MD5（小写十六进制），再作Base64
        /// </summary>
        private static string Encrypt(string content, string keyValue)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(content + keyValue));
                StringBuilder hex = new StringBuilder();
                foreach (byte b in hash) hex.Append(b.ToString("x2"));
                // The 16-byte MD5 hash becomes 32 lowercase hex characters, and Base64 of those 32
                // ASCII bytes is a 44-character signature.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(hex.ToString()));
            }
        }

        private static string Fail(string reason)
        {
            HashObject result = new HashObject();
            result["Success"] = false;
            result["Reason"] = reason;
            return JavaScriptSerializer.CreateInstance().Serialize(result, JavaScriptSerializer.SerializationFormat.JSON);
        }
    }
}
