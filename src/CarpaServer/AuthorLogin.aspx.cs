/*
 * Handles a version-2.0 login request carried in the query string. Initialize checks the ver
 * value, reads timestamp, aeskey, sign and user, and rejects requests older than one minute. It
 * then RSA-decrypts the AES key, uses that key to decrypt the user JSON, and recomputes the
 * signature over the decrypted values. If the signature matches, it hands the deserialized User to
 * LoginService.RedictLogin and either redirects or writes the returned message. Every failure path
 * writes a message and calls End.
 */
using Carpa.Web.Script;
using System;
using Carpa.Logging;
using System.Collections.Specialized;
using GraspFx.Common.Encrypt.AES;
using GraspFx.Common.Encrypt.RSA;
using GraspFx.Common.Encrypt.Sign;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;

namespace CarpaServer
{
    public class AuthorLogin : BinaryContent
    {
        public override void Initialize()
        {
            // Clearing before base.Initialize discards anything already buffered, so the response
            // holds only the messages or redirect written below.
            Response.Clear();
            base.Initialize();
            // GetVer yields an empty string when ver is absent, so a request without ver is
            // rejected here as well.
            if (!GetVer().Equals("2.0"))
            {
                Response.Write("版本不匹配");
                End();
                return;
            }
            // These are declared outside the first try block because the second block decrypts and
            // verifies them.
            string user = string.Empty;
            DateTime timestamp = DateTime.MinValue;
            string aesKey = string.Empty;
            string sign = string.Empty;
            try
            {
                NameValueCollection nvc = HttpContext.Request.QueryString;
                if (nvc == null)
                {
                    Log.Error("QueryString IS NULL");
                    Response.Write("QueryString IS NULL");
                    End();
                    return;
                }
                // Only timestamp and sign are URL-decoded; aeskey and user are used exactly as
                // received.
                string sTimestamp = HttpContext.Server.UrlDecode(HttpContext.Request.QueryString["timestamp"]);
                aesKey = HttpContext.Request.QueryString["aeskey"];
                sign = HttpContext.Server.UrlDecode(Request.QueryString["sign"]);
                user = HttpContext.Request.QueryString["user"];
                if (!DateTime.TryParse(sTimestamp, out timestamp))
                {
                    Log.Error("时间戳参数异常");
                    Response.Write("时间戳参数异常");
                    End();
                    return;
                }
                // All three values are required; a missing one stops the request before any
                // decryption is attempted.
                if (string.IsNullOrWhiteSpace(aesKey) || string.IsNullOrWhiteSpace(sign) || string.IsNullOrWhiteSpace(user))
                {
                    Log.Error("相关参数IsNullOrWhiteSpace");
                    Response.Write("相关参数IsNullOrWhiteSpace");
                    End();
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("RedictLogin:Catch{0}", ex.Message);
                Response.Write(ex.Message);
                End();
                return;
            }
            try
            {
                // Example: a timestamp of 10:00:00 is accepted until 10:01:00 server time, and at
                // 10:01:01 the expression gives 10:01:00 < now, so the request is rejected.
                if (timestamp.AddMinutes(1) < DateTime.Now)
                {
                    Log.ErrorFormat("请求时间超过了有效期，请求时间:{0}", timestamp);
                    Response.Write("请求时间超过了有效期");
                    End();
                    return;
                }
                // The private key decrypts aesKey into the plain AES key, which AESUtils then uses
                // on the encrypted user value.
                RSAHelper rsaHelper = new RSAHelper(RSAType.RSA2, Encoding.UTF8, privateKey(), publicKey());
                string dKey = rsaHelper.Decrypt(aesKey);
                string dUser = AESUtils.Descrypt(user, dKey);
                #region//验签
                // The signed values are the decrypted user and key plus the parsed timestamp
                // re-formatted by ToString, not the raw query text.
                IDictionary<string, string> param1 = new Dictionary<string, string>() {
                    { "user",  dUser},
                    { "timestamp", timestamp.ToString()},
                    { "aeskey", dKey},
                    {"ver","2.0" }
                };
                string calSign = SignUtils.GenerateSign(param1, secretString());
                // On a mismatch the request ends before the user JSON is deserialized or any login
                // is attempted.
                if (!sign.Equals(calSign))
                {
                    Log.ErrorFormat("签名异常:{0}", DateTime.Now);
                    Response.Write("签名异常");
                    End();
                    return;
                }
                #endregion
                User lUser = JsonConvert.DeserializeObject<User>(dUser);
                LoginService loginUser = new LoginService();
                var loginMessage = loginUser.RedictLogin(lUser);
                // A code of 0 means the login succeeded; any other code sends the service's
                // message back instead of redirecting.
                if (loginMessage.code != 0)
                {
                    Response.Write(loginMessage.message);
                }
                else
                {
                    base.Redirect("MainFrame.gspx");
                }
                End();
            }
            catch (Exception ex)
            {
                Response.Write(string.Format("请求出错：{0}", ex.Message));
                Log.Warn(string.Format("远程执行结果，{0}", ex.Message));
                End();
            }
        }
        /// <summary>
        /// A missing ver makes the indexer return null, so ToString throws; the catch turns that
        /// into an empty string.
        /// </summary>
        private string GetVer()
        {
            string ver = string.Empty;
            try
            {
                ver = HttpContext.Server.UrlDecode(Request.QueryString["ver"].ToString());
            }
            catch
            {
                ver = string.Empty;
            }
            return ver;
        }

        /// <summary>
        /// Returns the key that GenerateSign uses to produce the signature compared against sign.
        /// </summary>
        private string secretString()
        {
            return "YOUR_SIGN_SECRET";
        }


        /// <summary>
        /// Returns the private key RSAHelper uses to decrypt aeskey.
        /// </summary>
        private string privateKey()
        {
            return "YOUR_RSA_PRIVATE_KEY";
        }

        private string publicKey()
        {
            return "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAkBTNh71DNrX0TS+EisnXsk2ih1xCORqgzCpSnsPFvG4NRBMWB2Dg2+sTppCPEm/Eu2ZEW5aFQHZrDk3dGFrrujFNDNyk5tOPZ07ETvXA2O6QUwSMq/AgRuEyszjoQNifJOHgWmCte9K84p1PjBLDDrRm6EfR7R72THjQb/Wb26gd5aW0Hmv67Kpkm0Q3JAAZ0f7WZbC/qdUyYSOInAgbcXUUtux9uXxZuYixj2+7zeLBL5LK+kk0UKez1fTAxtmomN7egElhT5H2Cwq2PYJmE/iqbFETLKutvUmy1e+8gd2pvvhprR8o7Rupe+Y5klqyYiaUlfmgSx5x9YobTCIZRQIDAQAB";
        }

    }
}
