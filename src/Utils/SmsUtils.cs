/*
 * Checks an SMS account through smsSendLib and returns the raw JSON reply, or an empty string when
 * the reply's result field is "-1". Exceptions are logged, and the value returned is whatever
 * result held at that point.
 */
using System;
using Carpa.Logging;
using smsSendLib;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CarpaServer.TorlenorSms
{
    public static class SmsUtils
    {
        public static string checkAccount(string appId, string appKey)
        {
            string result = string.Empty;
            try
            {
                result = smsSend.checkAccountInfo(appId, appKey);
                JObject jb = (JObject)JsonConvert.DeserializeObject(result);
                if (jb["result"].ToString() == "-1")
                {
                    result = "";
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("异常：{0}", ex.Message);
            }
            return result;
        }
    }
}
