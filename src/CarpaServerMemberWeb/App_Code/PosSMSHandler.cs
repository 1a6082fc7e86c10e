/*
 * Builds and sends member-card SMS notifications for one POS transaction. The constructor picks
 * which template types apply from the amounts in a PosVipcardSmsDto. SendSMS then loads the API
 * key from userconfig and, for each chosen type, loads and fills the template, checks whether the
 * card's type is allowed it, posts the text to the SMS service and logs the reply in AfterSendSMS.
 * Instance fields carry the template text and send flags between these steps, so within one pass
 * GetTemplate must run before SetNeedSend and the send. PosVipcardSmsDto is a plain holder of the
 * card's string values.
 */
using System;
using System.Text;
using System.Data;
using Carpa.Web.Script;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using CarpaServer.Vch;
using Carpa.Web.Ajax;

namespace CarpaServer.Pos
{
    public class PosSMSHandler
    {
        /// <summary>
        /// Kept as a reference, so GetTemplate reads the DTO's values at send time. The template
        /// choice, by contrast, is fixed in the constructor.
        /// </summary>
        PosVipcardSmsDto vipsmsdata;
        /// <summary>
        /// content is overwritten on each GetTemplate call that finds a row. apikey is set by
        /// getUserConfig before any signature or send request.
        /// </summary>
        string mobile, content, nick, apikey;
        string vipcardId;
        public bool isNeedSend { set; get; }
        /// <summary>
        /// Set from the template row's isPostSend column, and cleared again after each send.
        /// </summary>
        bool isPostSend = false;
        /// <summary>
        /// tempTypeId holds one type code and tempTypeIdStr the comma list that SendSMS loops over.
        /// When no rule in SetTemplateType matches, both keep these defaults.
        /// </summary>
        int tempTypeId = -1;
        string tempTypeIdStr = string.Empty;
        /// <summary>
        /// 赋值页面对象
        /// </summary>
        public PosSMSHandler(PosVipcardSmsDto smsdto)
        {
            vipsmsdata = smsdto;
            mobile = smsdto.VipTelnumber;
            nick = smsdto.Bname;
            // Runs before vipcardId is assigned, but it reads only amounts, so the order does not
            // matter here.
            SetTemplateType();
            vipcardId = smsdto.VipCardId;
        }
        /// <summary>
        /// 根据卡类型判断是否需要发送
        /// </summary>
        public void SetNeedSend(string vipCardId, string ConnectionString,int tempTypeItem)
        {
            // -1 is the default set when no template type matched, and it blocks sending.
            if (tempTypeItem == -1)
            {
                this.isNeedSend = false;
            }
            else
            {
                using (DbHelper db = new DbHelper(ConnectionString))
                {
                    db.AddParameter("@tempTypeId", tempTypeItem);
                    // A zero result is treated as meaning this template has no card-type
                    // restriction, and sending is then allowed for any card. This lookup compares
                    // smsId directly with the type number.
                    int i = db.ExecuteIntSQL("SELECT * FROM smsinfo_template_CardType WHERE smsId=@tempTypeId");
                    if (i == 0)
                    {
                        this.isNeedSend = true;
                        return;
                    }
                    db.AddParameter("@sendTempTypeId", tempTypeItem);
                    db.AddParameter("@vipCardId", vipCardId);
                    // With restrictions present, sending needs a row that links the card's type
                    // (via nVipCardSign) to a template whose temptypeid is this type; zero means
                    // not allowed.
                    i = db.ExecuteIntSQL("SELECT * FROM smsinfo_template_CardType t INNER JOIN dbo.nVipCardSign n ON t.vipCardTypeID=n.VipCardTypeID INNER JOIN SMSInfo_Template st ON st.smsId=t.smsId WHERE n.VipCardID=@vipCardId AND st.temptypeid=@sendTempTypeId");
                    isNeedSend = i == 0 ? false : true;
                }
            }
        }

        /// <summary>
        /// 设置发送的类型
        /// </summary>
        void SetTemplateType()
        {
            // Rules are checked in order. A top-up with a purchase amount of 0 gives type 1. Any
            // non-zero purchase amount instead picks 2 (points only), 3 (stored value only) or 4
            // (both). Example: TotalInMoney "50", CurrentCent "5", VipCurrentMoney "0" gives
            // tempTypeId 2 and list "2". A purchase with both CurrentCent and VipCurrentMoney at 0
            // leaves the defaults, and so does a negative top-up. A null string converts to 0,
            // while non-numeric text throws here.
            if (Convert.ToDecimal(vipsmsdata.CurrentSaveInCzMoney) > 0 && Convert.ToDecimal(vipsmsdata.TotalInMoney) == 0)
            {
                tempTypeId = 1;
                tempTypeIdStr = "1";
            }
            else if (Convert.ToDecimal(vipsmsdata.TotalInMoney) != 0)
            {
                if (Convert.ToDecimal(vipsmsdata.CurrentCent) != 0 && Convert.ToDecimal(vipsmsdata.VipCurrentMoney) != 0)
                {
                    tempTypeId = 4;
                    // Type 4 expands into three sends: the points-only template, the
                    // stored-value-only template and the combined one.
                    tempTypeIdStr = "2,3,4";
                }
                else if (Convert.ToDecimal(vipsmsdata.CurrentCent) != 0 && Convert.ToDecimal(vipsmsdata.VipCurrentMoney) == 0)
                {
                    tempTypeId = 2;
                    tempTypeIdStr = "2";
                }
                else if (Convert.ToDecimal(vipsmsdata.CurrentCent) == 0 && Convert.ToDecimal(vipsmsdata.VipCurrentMoney) != 0)
                {
                    tempTypeId = 3;
                    tempTypeIdStr = "3";
                }
            }
        }
        /// <summary>
        /// Takes the first SMSInfo_Template row for the type and sets content and isPostSend from
        /// it. It then replaces only the placeholders belonging to that type with DTO values. If no
        /// row is found, content and isPostSend keep whatever they held before.
        /// </summary>
        void GetTemplate(string ConnectionString,int sendTempTypeId)
        {
            using (DbHelper db = new DbHelper(ConnectionString))
            {
                db.AddParameter("@tempTypeId",sendTempTypeId);
                DataTable dt = db.ExecuteSQL("SELECT isPostSend,tempContent FROM dbo.SMSInfo_Template WHERE temptypeid=@tempTypeId");
                if (dt == null || dt.Rows.Count == 0) return;
                DataRow row = dt.Rows[0];
                this.content = row["tempContent"].ToString();
                // True only when the column's integer value is 1. A DBNull value makes
                // Convert.ToInt32 throw.
                this.isPostSend = Convert.ToInt32(row["isPostSend"]) == 1 ? true : false;

                switch (sendTempTypeId)
                {
                    case 1://充值
                        // String.Replace with a null DTO value removes the placeholder text
                        // instead of failing.
                        content = content.Replace("@持卡人", vipsmsdata.Bname);
                        content = content.Replace("@尾号", vipsmsdata.VipCardLastCode);
                        content = content.Replace("@系统时间", vipsmsdata.SystemTime);
                        content = content.Replace("@本次储值金额", vipsmsdata.CurrentSaveInCzMoney);
                        content = content.Replace("@储值余额", vipsmsdata.TotalCzMoney);
                        // Each case calls the signature service again, so every template costs one
                        // extra HTTP request besides the send.
                        content = content.Replace("@签名", PosGetSMSSign());
                        break;
                    case 2://消费 积分
                        content = content.Replace("@持卡人", vipsmsdata.Bname);
                        content = content.Replace("@尾号", vipsmsdata.VipCardLastCode);
                        content = content.Replace("@系统时间", vipsmsdata.SystemTime);
                        content = content.Replace("@本次消费金额", vipsmsdata.TotalInMoney);
                        content = content.Replace("@本次积分", vipsmsdata.CurrentCent);
                        content = content.Replace("@积分余额", vipsmsdata.TotalCent);
                        content = content.Replace("@签名", PosGetSMSSign());
                        break;
                    case 3://消费 储值
                        content = content.Replace("@持卡人", vipsmsdata.Bname);
                        content = content.Replace("@尾号", vipsmsdata.VipCardLastCode);
                        content = content.Replace("@系统时间", vipsmsdata.SystemTime);
                        content = content.Replace("@本次消费金额", vipsmsdata.TotalInMoney);
                        content = content.Replace("@本次储值结算金额", vipsmsdata.VipCurrentMoney);
                        content = content.Replace("@储值余额", vipsmsdata.TotalCzMoney);
                        content = content.Replace("@签名", PosGetSMSSign());
                        break;
                    case 4://消费 积分 储值
                        content = content.Replace("@持卡人", vipsmsdata.Bname);
                        content = content.Replace("@尾号", vipsmsdata.VipCardLastCode);
                        content = content.Replace("@系统时间", vipsmsdata.SystemTime);
                        content = content.Replace("@本次消费金额", vipsmsdata.TotalInMoney);
                        content = content.Replace("@本次积分", vipsmsdata.CurrentCent);
                        content = content.Replace("@积分余额", vipsmsdata.TotalCent);
                        content = content.Replace("@本次储值结算金额", vipsmsdata.VipCurrentMoney);
                        content = content.Replace("@储值余额", vipsmsdata.TotalCzMoney);
                        content = content.Replace("@签名", PosGetSMSSign());
                        break;
                    // Any other type number keeps the raw template text, placeholders included.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Writes one row per sent message with the service reply in msg. Null arguments are stored
        /// as empty strings.
        /// </summary>
        public void InsertToAfterSend(string mobile, string content, string nick, string msg,string ConnectionString)
        {
            using (DbHelper db = new DbHelper(ConnectionString))
            {
                db.AddParameter("@mobile", mobile ?? "");
                db.AddParameter("@content", content ?? "");
                db.AddParameter("@nick", nick ?? "");
                db.AddParameter("@msg", msg ?? "");
                db.ExecuteNonQuerySQL("insert into AfterSendSMS(mobile,content,nick,msg) values(@mobile,@content,@nick,@msg)");
            }
        }
        /// <summary>
        /// 发送短信 思为
        /// </summary>
        public bool SendSMS(string ConnectionString)
        {
            // Must come first, because both the signature lookup inside GetTemplate and the send
            // request use apikey.
            getUserConfig(ConnectionString);
            // RemoveEmptyEntries turns an empty list into zero passes, so when no template type
            // matched, nothing is sent or logged.
            string[] typeArray=tempTypeIdStr.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
            bool k=false;
            //循环发送
            foreach (string the in typeArray)
            {
                //根据 tempTypeId 去获取模版内容
                GetTemplate(ConnectionString, Convert.ToInt32(the));
                //根据卡类型获取是否需要发送
                SetNeedSend(vipcardId, ConnectionString, Convert.ToInt32(the));
                //如果需要发送
                if (isNeedSend && isPostSend)
                {
                    //发送短信
                     string s = PosSendToSMS(mobile, System.Web.HttpUtility.UrlEncode(content, Encoding.UTF8), System.Web.HttpUtility.UrlEncode(nick, Encoding.UTF8));
                     // The log stores the unencoded content and nick, while the service received
                     // URL-encoded copies.
                     this.InsertToAfterSend(this.mobile, this.content, this.nick, s,ConnectionString);
                    if (string.IsNullOrEmpty(s))
                        k = false;
                    k = s == "发送失败" ? false : true;
                    // Cleared so that the next pass sends only if its own template row sets the
                    // flag again.
                    isPostSend = false;
                }
            }
            // The return value is true whatever the service replied, so per-message outcomes exist
            // only in AfterSendSMS.
            return true;
        }
        /// <summary>
        /// 获取签名
        /// </summary>
        private string PosGetSMSSign()
        {
            // Posts the API key to the getsign endpoint and takes the sign field of the first
            // element in the reply's result array. Double quotes are stripped and the value is
            // wrapped in 【】, and an empty array yields just 【】. A network error, a non-JSON reply
            // or a missing field returns the fixed failure text, which then replaces @签名 in the
            // message.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("apikey={0}", this.apikey);
                string rt = PassVch.PushToWeb("http://203.0.113.41/v1/sms/getsign", sb.ToString(), Encoding.UTF8);
                JObject jo = (JObject)JsonConvert.DeserializeObject(rt);
                string sign = string.Empty;
                foreach (JToken item in jo["result"])
                {
                    sign = item["sign"].ToString().Replace("\"", "");
                    break;
                }
                return "【" + sign + "】";
            }
            catch
            { return "获取失败"; }
        }
        /// <summary>
        /// Builds a form-style body of apikey, content, mobile and nick; only content and nick
        /// arrive URL-encoded. Returns the reply's msg field, or the fixed failure text on any
        /// exception, which is what gets logged.
        /// </summary>
        private string PosSendToSMS(string mobile,string content,string nick)
        {
            try {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("apikey={0}", this.apikey);
                sb.AppendFormat("&content={0}",content);
                sb.AppendFormat("&mobile={0}",mobile);
                sb.AppendFormat("&nick={0}", nick);
                string rt = PassVch.PushToWeb("http://203.0.113.41/v1/sms/sendtz", sb.ToString(), Encoding.UTF8);
                JObject jo = (JObject)JsonConvert.DeserializeObject(rt);
                return jo["msg"].ToString(); }
            catch { return "发送失败"; }
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        private void getUserConfig(string ConnectionString)
        {
            using (DbHelper db = new DbHelper(ConnectionString))
            {
                // Reset before the lookup, so a missing configname row leaves it empty rather than
                // keeping an older key.
                apikey = string.Empty;
                IHashObject ho = db.SelectFirstRow("select Value from userconfig where configname = 'apikey'");
                apikey = ho == null ? "" : ho.GetValue<string>("Value", "");
            }
        } 
    }
    /// <summary>
    /// All values are strings. The amount fields must be null or decimal text, because
    /// SetTemplateType converts them with Convert.ToDecimal.
    /// </summary>
    public class PosVipcardSmsDto
    {
        public PosVipcardSmsDto() { }
        string vipCardId;
        public string VipCardId
        {
            get { return vipCardId; }
            set { vipCardId = value; }
        }
        string bname;
        public string Bname
        {
            get { return bname; }
            set { bname = value; }
        }
        string systemTime;
        public string SystemTime
        {
            get { return systemTime; }
            set { systemTime = value; }
        }
        string vipCardLastCode;
        public string VipCardLastCode
        {
            get { return vipCardLastCode; }
            set { vipCardLastCode = value; }
        }
        string vipTelnumber;
        public string VipTelnumber
        {
            get { return vipTelnumber; }
            set { vipTelnumber = value; }
        }
        string currentSaveInCzMoney;
        public string CurrentSaveInCzMoney
        {
            get { return currentSaveInCzMoney; }
            set { currentSaveInCzMoney = value; }
        }
        string totalCzMoney;
        public string TotalCzMoney
        {
            get { return totalCzMoney; }
            set { totalCzMoney = value; }
        }
        string totalInMoney;
        public string TotalInMoney
        {
            get { return totalInMoney; }
            set { totalInMoney = value; }
        }
        string currentCent;
        public string CurrentCent
        {
            get { return currentCent; }
            set { currentCent = value; }
        }
        string totalCent;
        public string TotalCent
        {
            get { return totalCent; }
            set { totalCent = value; }
        }
        string vipCurrentMoney;
        public string VipCurrentMoney
        {
            get { return vipCurrentMoney; }
            set { vipCurrentMoney = value; }
        }
        string beforeCent;
        public string BeforeCent
        {
            get { return beforeCent; }
            set { beforeCent = value; }
        }
        string vipBeforeMoney;
        public string VipBeforeMoney
        {
            get { return vipBeforeMoney; }
            set { vipBeforeMoney = value; }
        }
        string smsSign;
        public string SmsSign
        {
            get { return smsSign; }
            set { smsSign = value; }
        }
    }
}
