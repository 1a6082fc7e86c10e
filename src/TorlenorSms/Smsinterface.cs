/*
 * Keeps SMS template rows in step with a remote SMS service reached through smsSend, using the
 * account code and app key from SysData. The create and modify methods send the template text and
 * a remark, parse the JSON reply, and write the returned template id, message and status back.
 * Bill templates go to SMSTemplate with smsbeizhu as the remark; member templates go to
 * SMSInfo_Template with comment. The two status methods ask the service about a remote template id
 * and, on success, update only the status column. Each method catches every exception and only
 * logs its message, so callers receive no error.
 */
using System;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using smsSendLib;
namespace CarpaServer.TorlenorSms
{
    public static class SmsDatabaseOperate
    {

        /// <summary>
        /// 创建短信模版
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="retcontent"></param>
        public static void createBillTypeSmsTemplate(DbHelper db, IHashObject data, string retcontent)
        {
            try
            {
                //retstr完整返回值如：{"result":0,"id":20,"status":0,"msg":""}
                string retstr = smsSend.createTemplate(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, retcontent, data.GetValue<string>("smsbeizhu","").Trim());
                string rettemplateid = "0";
                string retmsg = "";
                string retstatus = "1";
                //解析json
                JObject retjson = (JObject)JsonConvert.DeserializeObject(retstr);
                string retresult = retjson["result"].ToString();
                // The result is compared as text. For the reply shown above, the row gets
                // TorlenorSmsTemplateId "20", an empty message and status "0".
                if (retresult == "0")
                {
                    rettemplateid = retjson["id"].ToString();
                    retmsg = "";
                    retstatus = retjson["status"].ToString(); //0=成功；1=失败；2=审核中
                }
                else
                {
                    // Any nonzero result stores id "0", the service's msg text and status "1",
                    // which marks the template as failed.
                    rettemplateid = "0";
                    retmsg = retjson["msg"].ToString();
                    retstatus = "1";
                }
                // The bill template row is found by smstemplatecode. If no row matches, the update
                // changes nothing and raises no error.
                db.AddParameter("@smstemplatecode", data.GetValue<string>("smstemplatecode"));
                db.AddParameter("@TorlenorSmsTemplateId", rettemplateid);
                db.AddParameter("@TorlenorSmsTemplateMsg", retmsg);
                db.AddParameter("@TorlenorSmsTemplateStatus", retstatus);

                int Count =
db.ExecuteNonQuerySQL(
   @"update SMSTemplate 
                                                set    TorlenorSmsTemplateId = @TorlenorSmsTemplateId,
                                                       TorlenorSmsTemplateMsg = @TorlenorSmsTemplateMsg,
                                                       TorlenorSmsTemplateStatus = @TorlenorSmsTemplateStatus
                                                where  smstemplatecode = @smstemplatecode");
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged; the stack trace and the reply text are not kept.
                Log.ErrorFormat("行业云创建模版失败：{0}", ex.Message);
            }
        }

        /// <summary>
        /// 修改单据模版
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="retcontent"></param>
        /// <param name="rettemplateid"></param>
        public static void modifyBillTypeSmsTemplate(DbHelper db, IHashObject data, string retcontent,int rettemplateid)
        {
            try
            {
                // The current remote template id is sent with the new text. The id stored
                // afterwards is the one the reply returns, or "0" if the call failed.
                string retstr = smsSend.modifyTemplate(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, retcontent, data.GetValue<string>("smsbeizhu","").Trim(), rettemplateid);
                string retttemplateid = "0";
                string retmsg = "";
                string retstatus = "1";
                //解析json
                JObject retjson = (JObject)JsonConvert.DeserializeObject(retstr);
                string retresult = retjson["result"].ToString();
                if (retresult == "0")
                {
                    retttemplateid = retjson["id"].ToString();
                    retmsg = "";
                    retstatus = retjson["status"].ToString(); //0=成功；1=失败；2=审核中
                }
                else
                {
                    retttemplateid = "0";
                    retmsg = retjson["msg"].ToString();
                    retstatus = "1";
                }
                // When modifying, the bill template row is matched by its integer id column rather
                // than by smstemplatecode.
                db.AddParameter("@id", data.GetValue<int>("id"));
                db.AddParameter("@TorlenorSmsTemplateId", retttemplateid);
                db.AddParameter("@TorlenorSmsTemplateMsg", retmsg);
                db.AddParameter("@TorlenorSmsTemplateStatus", retstatus);

                int Count =
db.ExecuteNonQuerySQL(
   @"update SMSTemplate 
                                                set    TorlenorSmsTemplateId = @TorlenorSmsTemplateId,
                                                       TorlenorSmsTemplateMsg = @TorlenorSmsTemplateMsg,
                                                       TorlenorSmsTemplateStatus = @TorlenorSmsTemplateStatus
                                                where  id = @id");

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("行业云修改模版失败：{0}", ex.Message);
            }
        }


        /// <summary>
        /// 创建会员短信模版
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="retcontent"></param>
        public static void createVipSmsTemplate(DbHelper db, IHashObject data, string retcontent)
        {
            try
            {
                //retstr完整返回值如：{"result":0,"id":20,"status":0,"msg":""}
                string retstr = smsSend.createTemplate(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, retcontent, data.GetValue<string>("comment","").Trim());
                string rettemplateid = "0";
                string retmsg = "";
                string retstatus = "1";
                //解析json
                JObject retjson = (JObject)JsonConvert.DeserializeObject(retstr);
                string retresult = retjson["result"].ToString();
                if (retresult == "0")
                {
                    rettemplateid = retjson["id"].ToString();
                    retmsg = "";
                    retstatus = retjson["status"].ToString(); //0=成功；1=失败；2=审核中
                }
                else
                {
                    rettemplateid = "0";
                    retmsg = retjson["msg"].ToString();
                    retstatus = "1";
                }
                // The member template row is matched by smsid; a call that fails still writes id
                // "0" and status "1" to that row.
                db.AddParameter("@smsid", data.GetValue<string>("smsid"));
                db.AddParameter("@TorlenorSmsTemplateId", rettemplateid);
                db.AddParameter("@TorlenorSmsTemplateMsg", retmsg);
                db.AddParameter("@TorlenorSmsTemplateStatus", retstatus);

                int Count =
db.ExecuteNonQuerySQL(
   @"update SMSInfo_Template 
                                                set    TorlenorSmsTemplateId = @TorlenorSmsTemplateId,
                                                       TorlenorSmsTemplateMsg = @TorlenorSmsTemplateMsg,
                                                       TorlenorSmsTemplateStatus = @TorlenorSmsTemplateStatus
                                                where  smsid = @smsid");
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("会员模版行业云创建模版失败：{0}", ex.Message);
            }
        }
        /// <summary>
        /// 修改会员短信模版
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="retcontent"></param>
        /// <param name="rettemplateid"></param>
        public static void modifyVipSmsTemplate(DbHelper db, IHashObject data, string retcontent, int rettemplateid)
        {
            try
            {
                // Same flow as modifyBillTypeSmsTemplate, but the row is written to
                // SMSInfo_Template.
                string retstr = smsSend.modifyTemplate(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, retcontent, data.GetValue<string>("comment","").Trim(), rettemplateid);
                string retttemplateid = "0";
                string retmsg = "";
                string retstatus = "1";
                //解析json
                JObject retjson = (JObject)JsonConvert.DeserializeObject(retstr);
                string retresult = retjson["result"].ToString();
                if (retresult == "0")
                {
                    retttemplateid = retjson["id"].ToString();
                    retmsg = "";
                    retstatus = retjson["status"].ToString(); //0=成功；1=失败；2=审核中
                }
                else
                {
                    retttemplateid = "0";
                    retmsg = retjson["msg"].ToString();
                    retstatus = "1";
                }
                db.AddParameter("@smsid", data.GetValue<int>("smsid"));
                db.AddParameter("@TorlenorSmsTemplateId", retttemplateid);
                db.AddParameter("@TorlenorSmsTemplateMsg", retmsg);
                db.AddParameter("@TorlenorSmsTemplateStatus", retstatus);

                int Count =
db.ExecuteNonQuerySQL(
   @"update SMSInfo_Template 
                                                set    TorlenorSmsTemplateId = @TorlenorSmsTemplateId,
                                                       TorlenorSmsTemplateMsg = @TorlenorSmsTemplateMsg,
                                                       TorlenorSmsTemplateStatus = @TorlenorSmsTemplateStatus
                                                where  smsid = @smsid");

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("会员模版行业云修改模版失败：{0}", ex.Message);
            }
        }

        /// <summary>
        /// 同步会员短信模版状态
        /// </summary>
        public static void modifySmsVipTemplateStatus(DbHelper db, IHashObject data,int rettemplateid)
        {
            try
            {
                // Asks the service for the state of one remote template id.
                string retstr = smsSend.querySmsTemplateState(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, rettemplateid);
                string rettttemplateid = "0";
                string retstatus = "1";
                //解析json
                JObject retjson = (JObject)JsonConvert.DeserializeObject(retstr);
                string retresult = retjson["result"].ToString();
                if (retresult == "0")
                {
                    rettttemplateid = rettemplateid.ToString();
                    // In this reply the status is nested under "data", unlike the create and
                    // modify replies, where it sits at the top level.
                    retstatus = retjson["data"]["status"].ToString();//0=成功；1=失败；2=审核中

                    db.AddParameter("@TorlenorSmsTemplateId", rettttemplateid);
                    db.AddParameter("@TorlenorSmsTemplateStatus", retstatus);

                    // The update is keyed by the remote template id, so every member template row
                    // carrying that id gets the new status. When the result is nonzero, nothing is
                    // written.
                    int Count =
        db.ExecuteNonQuerySQL(
           @"update SMSInfo_Template 
                                                set    TorlenorSmsTemplateStatus = @TorlenorSmsTemplateStatus
                                                where  TorlenorSmsTemplateId = @TorlenorSmsTemplateId");

                }

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("会员模版行业云修改模版失败：{0}", ex.Message);
            }
        }


        /// <summary>
        /// 同步单据短信模版状态
        /// </summary>
        public static void modifySmsBillTypeTemplateStatus(DbHelper db, IHashObject data, int rettemplateid)
        {
            try
            {
                // Same status sync as modifySmsVipTemplateStatus, but the rows are updated in
                // SMSTemplate.
                string retstr = smsSend.querySmsTemplateState(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, rettemplateid);
                string rettttemplateid = "0";
                string retstatus = "1";
                //解析json
                JObject retjson = (JObject)JsonConvert.DeserializeObject(retstr);
                string retresult = retjson["result"].ToString();
                if (retresult == "0")
                {
                    rettttemplateid = rettemplateid.ToString();
                    retstatus = retjson["data"]["status"].ToString();//0=成功；1=失败；2=审核中

                    db.AddParameter("@TorlenorSmsTemplateId", rettttemplateid);
                    db.AddParameter("@TorlenorSmsTemplateStatus", retstatus);

                    // Every bill template row carrying this remote id gets the returned status; a
                    // nonzero result leaves the table unchanged.
                    int Count =
        db.ExecuteNonQuerySQL(
           @"update SMSTemplate 
                                                set    TorlenorSmsTemplateStatus = @TorlenorSmsTemplateStatus
                                                where  TorlenorSmsTemplateId = @TorlenorSmsTemplateId");

                }

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("单据模版行业云修改模版失败：{0}", ex.Message);
            }
        }
    }
}
