/*
 * Sends VIP text messages in a batch and records the next birthday send date for each member whose
 * message went out. On load, the birthday mode, which is the default, places the template with
 * smsId 6 on the page. The batch method asks Web_GetVipCardBatchSendSmsData for one row per card
 * with phone, content and send date. It sends each row through smsSend.singleMsg and parses the
 * JSON reply, and on a result of "0" it calls updateBirthday on the same helper.
 */
using System;
using Carpa.Logging;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using smsSendLib;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
namespace CarpaServer.TorlenorSms
{
    [NeedLogin]
    public class SmsVipBatchSendService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // A missing isbirthdaysend counts as 1; for any other value neither the template nor
            // the visibility flag is placed in the context.
            if (PageParams.GetValue<int>("isbirthdaysend",1) == 1)
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    IHashObjectList hashObjectList = dbHelper.Select(@"SELECT smsId,tempCode templatecode,tempName templatename,tempContent FROM SMSInfo_Template WHERE smsId=6");
                    Context["data"] = hashObjectList != null && hashObjectList.Count > 0 ? hashObjectList[0] : null;
                }
                // Inside this branch the condition is always true, so the flag is always false
                // here.
                Context["isbirthdaysendVisible"] = !(PageParams.GetValue<int>("isbirthdaysend", 1) == 1);
            }
        }

        [WebMethod]
        public string doBatchSendSms(string phonelist, string vipcardids, string smsid, string isbirthdaysend)
        {
            // The caller sees "0" once every row has been processed and "-2" if any step throws;
            // rows before the failing one have already been sent and updated.
            string strReturn = "-1";
            try
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    
                    dbHelper.AddParameter("@vipcardids", vipcardids);
                    dbHelper.AddParameter("@smsid", smsid);
                    DataTable vipsmsData =  dbHelper.ExecuteProcedure("Web_GetVipCardBatchSendSmsData");
                    foreach (DataRow r in vipsmsData.Rows)
                    {
                        string sendresult = smsSend.singleMsg(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, "86", r["btel"].ToString(), r["smscontent"].ToString());
                        // A reply that is not a JSON object, or that has no result field, throws
                        // here and ends the loop with "-2".
                        JObject jobjsendresult = (JObject)JsonConvert.DeserializeObject(sendresult);
                        string sendcode = jobjsendresult["result"].ToString();
                        if (sendcode == "0") //发送成功
                        {
                            //更新下一次生日发送日期
                            updateBirthday(dbHelper, r["vipcardid"].ToString(), r["senddate"].ToString());
                        }
                        Log.InfoFormat("VIP批量发送短信成功：{0}、手机号：{1}、内容{2}", sendresult, r["btel"].ToString(), r["smscontent"].ToString());
                    }

                }
                strReturn = "0";
            }
            catch (Exception ex)
            {
                strReturn = "-2";
                Log.ErrorFormat("VIP批量发送短信错误：{0}", ex.Message);
            }
            return strReturn;
        }

        /// <summary>
        /// 更新生日发送日期
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipcardid"></param>
        /// <param name="senddate"></param>
        private void updateBirthday(DbHelper db, string vipcardid, string senddate)
        {
            db.AddParameter("@vipcardid", vipcardid);
            db.AddParameter("@senddate", senddate);
            int r = db.ExecuteNonQuerySQL("update nVipCardSign set sendsmsbirthday = @senddate where VipCardID = @vipcardid ");
        }
    }
}
