/*
 * Sends one custom text message to a comma-separated list of phone numbers through smsSendLib,
 * using the account code and key from SysData. It returns the result field of the provider's JSON
 * reply, or -2 when any step throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Security.Cryptography;
using Carpa.Logging;

namespace CarpaServer.TorlenorSms
{
    /// <summary>
    /// 发送自定义号码短信的服务
    /// </summary>
    [NeedLogin]
    public class SmsCustomSendService : PageService
    {
        #region **********方法**********
        /// <summary>
        /// 页面初始化方法。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        #region 后台发送短信
        [WebMethod]
        public string doSendSms(string phonelist, string content)
        {
            // The value stays -1 only if it is never overwritten. Success returns the JSON result,
            // and any exception gives -2.
            string sendResult = "-1";
            try
            {
                List<smsSendLib.Tel> telList = new List<smsSendLib.Tel>();

                // The list is split on commas and every part gets country code 86, so 'a,b' gives
                // two entries. Empty parts such as those in 'a,,b' are kept.
                for (int i = 0; i < phonelist.Split(',').Length; i++)
                {
                    telList.Add(new smsSendLib.Tel { NationCode = "86", Mobile = phonelist.Split(',')[i].ToString() });
                }
                string sendsmsstatus = smsSendLib.smsSend.customMultiMsg(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, telList, content);
                Newtonsoft.Json.Linq.JObject jsonResult = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(sendsmsstatus);
                // The reply must parse to a JSON object with a result member. Otherwise the catch
                // below returns -2.
                string result = jsonResult["result"].ToString();
                sendResult = result;
                Log.InfoFormat("VIP自定义发送短信成功：{0}", sendsmsstatus);
            }
            catch (Exception ex)
            {
                sendResult = "-2";
                // Only the exception message is logged, not the stack trace.
                Log.ErrorFormat("VIP自定义发送短信错误：{0}", ex.Message);
            }
            return sendResult;
        }
        #endregion
        #endregion
    }
}
