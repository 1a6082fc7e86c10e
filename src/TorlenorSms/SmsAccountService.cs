/*
 * Manages the SMS account. Initialize shows the sent and remaining message counts for the stored
 * account, and the web methods check, refresh and save entered credentials. Every path calls
 * SmsUtils.checkAccount and parses its JSON reply, reading status, sendCount, count or msg. Saving
 * writes the credentials through the Gp_SaveTorlenorAcountInfo procedure and invalidates the
 * SysData cache when the procedure returns 0.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Base;
using CarpaServer.Session;
using System.Data;
using CarpaServer.Account;
using CarpaServer.WMS;
using CarpaServer.SendBillElement;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Script;
using CarpaCommon;
using Carpa;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CarpaServer.TorlenorSms
{
    //行业云短信账号管理
    [Carpa.Web.Script.NeedLogin]
    public class SmsAccountService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // Counts are fetched only when both the stored user code and the app key are
            // non-empty. Otherwise both shown counts are "0".
            if (!(String.IsNullOrEmpty(SysData.hyyunsms_usercode) || String.IsNullOrEmpty(SysData.hyyunsms_appkey)))
            {
                string s = SmsUtils.checkAccount(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey);
                JObject jo = string.IsNullOrEmpty(s) ? null : (JObject)JsonConvert.DeserializeObject(s);

                // An empty reply or status "-1" shows zero counts. Any other status reads
                // sendCount and count from the reply.
                if (string.IsNullOrEmpty(s) || jo["status"].ToString() == "-1")
                {
                    Context["yfscount"] = "0";
                    Context["leftcount"] = "0";
                }
                else
                {
                    //{"errcode":0,"status":"0","status_info":"success","count":6712,"sendCount":3288,"smsType":"标准短信","maxLong":6}
                    Context["yfscount"] = (jo["sendCount"]).ToString();
                    Context["leftcount"] = (jo["count"]).ToString();
                }

            }
            else
            {
                Context["yfscount"] = "0";
                Context["leftcount"] = "0";
            }
        }
        [Carpa.Web.Ajax.WebMethod]
        public string doCheckAccount(IHashObject data)
        {
            string result = String.Empty;

            // Returns the reply's status string as it is, or "2" when checkAccount returns
            // nothing.
            string s = SmsUtils.checkAccount(data.GetValue<string>("smsusercode", "").Trim(), data.GetValue<string>("smsappkey", "").Trim());
            if (!String.IsNullOrEmpty(s))
            {
                JObject jo = (JObject)JsonConvert.DeserializeObject(s);
                result = (jo["status"]).ToString();
            }
            else
            {
                result = "2";
            }
            return result;
        }

        [Carpa.Web.Ajax.WebMethod]
        public IHashObject doRefreshAccount(IHashObject data)
        {
            IHashObject result = new HashObject();
            result["yfscount"] = "0";
            result["leftcount"] = "0";

            // The counts stay "0" when the reply is empty. Otherwise they are taken from the reply
            // without looking at status.
            string s = SmsUtils.checkAccount(data.GetValue<string>("smsusercode", "").Trim(), data.GetValue<string>("smsappkey", "").Trim());
            if (!String.IsNullOrEmpty(s))
            {
                JObject jo = (JObject)JsonConvert.DeserializeObject(s);
                result["yfscount"] = (jo["sendCount"]).ToString();
                result["leftcount"] = (jo["count"]).ToString();
            }
            return result;
        }

        [Carpa.Web.Ajax.WebMethod]
        public string save(IHashObject data)
        {
            string rt = String.Empty;
            try
            {
                // An empty return string means success. Status "0" saves the entered credentials,
                // and any other status returns the reply's msg without saving.
                string s = SmsUtils.checkAccount(data.GetValue<string>("smsusercode", "").Trim(), data.GetValue<string>("smsappkey", "").Trim());
                if (!String.IsNullOrEmpty(s))
                {
                    JObject jo = (JObject)JsonConvert.DeserializeObject(s);
                    string status = (jo["status"]).ToString(); //返回值状态

                    if (status == "0")
                    {
                        saveSysdata(data);
                    }
                    else
                    {
                        rt = (jo["msg"]).ToString();
                    }
                }
                else
                {
                    // An empty reply clears the user code, password and app key in data and saves
                    // those blanks, so the stored account is emptied. The caller then gets the
                    // authentication failure message.
                    data["smsusercode"] = "";
                    data["smsuserpassword"] = "";
                    data["smsappkey"] = "";
                    saveSysdata(data);
                    rt = "身份认证失败";
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from parsing the reply, is returned as message text
                // rather than thrown to the page.
                rt = string.Format("【行业云短信返回异常】，消息{0}", ex.Message);
            }
            return rt;
        }

        private void saveSysdata(IHashObject data)
        {
            // rt starts at -1 and is filled from the procedure's return value. Only 0 invalidates
            // the SysData cache, and other values are neither reported nor thrown.
            int rt = -1;
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                //保存资料
                db.AddParameter("@smsusercode", data.GetValue<string>("smsusercode", "").Trim());
                db.AddParameter("@smspassword", data.GetValue<string>("smsuserpassword", "").Trim());
                db.AddParameter("@smsappkey", data.GetValue<string>("smsappkey", "").Trim());
                db.ExecuteProcedureAndReturnValue("Gp_SaveTorlenorAcountInfo", out rt);
                if (rt == 0)
                {
                    SysData.InvalidateCache();
                }

            }
        }
    }
}
