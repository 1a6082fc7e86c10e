/*
 * Sends custom text messages to business contacts and lists the contacts for a chosen unit.
 * doSendSms turns a comma-separated phone list into recipients with country code 86, sends them
 * all in one call through smsSendLib using the account settings held in SysData, and returns the
 * result field of the JSON reply. getBtypelistForSms runs Web_QueryBtypeListForsms for the unit
 * and the current operator and returns each row as a hash object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Vch;
using CarpaServer.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using smsSendLib;
using CarpaServer.QP.Base;
namespace CarpaServer.TorlenorSms
{
    [NeedLogin]
    public class SmsBtypeBatchSendService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
        [WebMethod]
        public string doSendSms(string phonelist, string content)
        {
            string result = "-1";
            try
            {
                List<smsSendLib.Tel> tellist = new List<smsSendLib.Tel>();
                // Each comma piece becomes one recipient, so "13800000000,13900000000" gives two
                // recipients; an empty list still yields one recipient with an empty number.
                for (int i = 0; i < phonelist.Split(',').Length; i++)
                {
                    tellist.Add(new smsSendLib.Tel() { NationCode = "86", Mobile = (phonelist.Split(','))[i].ToString() }); 
                }
                string strResult = smsSendLib.smsSend.customMultiMsg(SysData.hyyunsms_usercode, SysData.hyyunsms_appkey, tellist, content);
                
                // The service's reply is returned as the text of its result field.
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(strResult);
                string strResultCode = (jsonObject["result"]).ToString();
                result = strResultCode;

                Log.InfoFormat("自定义发送短信成功：{0}", strResult);
            }
            catch (Exception ex)
            {
                // "-2" covers any failure, including the send call, an unparseable reply or a
                // reply with no result field, and the error message is logged.
                result = "-2";
                Log.ErrorFormat("自定义发送短信错误：{0}", ex.Message);
            }
            return result;
        }

        [WebMethod]
        [NeedSyncProxy]
        public IHashObjectList getBtypelistForSms(string typeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@TypeId", typeid);
                dbHelper.AddParameter("@OperatorId", UserInfo.UserID);

                IHashObjectList ObjList = new HashObjectList();
                DataTable dt = dbHelper.ExecuteProcedure("Web_QueryBtypeListForsms");
                // Returns an empty list, not null, when the procedure gives no table or no rows.
                if (dt == null || dt.Rows.Count == 0) return ObjList;
                IHashObject Obj;
                foreach (DataRow row in dt.Rows)
                {
                    Obj = BillUtils.ConvertHashFromRow(row);
                    ObjList.Add(Obj);
                }
                return ObjList;
            }
        }

    }
}
