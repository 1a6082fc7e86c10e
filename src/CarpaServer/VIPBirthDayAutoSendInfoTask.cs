/*
 * Runs a background polling loop that sends scheduled text messages for every database returned by
 * Tray.TrayAppUtils.DataBases(). For each database it reads the SMS app key and user code from
 * sysdata and skips the database when either is missing. Within the birthday template's daily send
 * window it collects matching VIP card ids and hands them to SmsSend, which builds each message in
 * SQL and stamps successful sends. Within the smssendtime window it sends and deletes queued rows
 * from BeforeSendSMS. All queries run through one master DbHelper per pass, qualified by the
 * bracketed database name, and the loop then sleeps for the configured interval.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Carpa.Logging;
using Carpa.Web.Script;

namespace CarpaServer
{
    public class VIPBirthDayAutoSendInfoTask
    {
        /// <summary>
        /// Holds the single polling task; Start creates it on the first call and starts it on every
        /// call.
        /// </summary>
        private static Task t;
        private static string _ConnectionString;

        /// <summary>
        /// Launches AutoSendInfoAction on a Task, so the loop runs off the caller's thread.
        /// </summary>
        public static void Start()
        {
            if (t == null)
            {
                t = new Task(AutoSendInfoAction);
            }
            t.Start();
        }

        /// <summary>
        /// Never returns: each pass opens a master DbHelper, walks every database, and then sleeps
        /// before starting over.
        /// </summary>
        private static void AutoSendInfoAction()
        {
            while (true)
            {
                int smsid = 6;//VIP生日

                // The integer read from this config key is used as the sleep between passes in
                // milliseconds, and the send window is this value plus one minute. For example,
                // 30000 gives a 30 s sleep and a 90000 ms window.
                int ceshiTime = Convert.ToInt32(AppUtils.GetWebConfigKeyValue("LogModule.MaxSqlLogRecordCount"));
                int ms = ceshiTime + 60000;
                DateTime today = DateTime.Now;
                // Today's date as a culture-formatted short date string; it is prefixed to the
                // configured times of day and compared against sendsmsbirthday.
                string dateStr = DateTime.Today.ToShortDateString();
                IHashObjectList tablelist = Tray.TrayAppUtils.DataBases();
                IHashObjectList resultlist = new HashObjectList();
                using (DbHelper masterdb = AppUtils.CreateMasterDbHelper())
                {
                    // A very large timeout, because one connection runs every database's queries
                    // in sequence.
                    masterdb.CommandTimeout = 99999;
                    try
                    {
                        foreach (IHashObject tabledata in tablelist)
                        {
                            string DB_Name = tabledata.GetValue("name", "");
                            if (string.IsNullOrEmpty(DB_Name))
                            {
                                continue;
                            }
                            // Doubling ']' keeps the name inside the [ ] quoting used in every
                            // query below.
                            DB_Name = DB_Name.Replace("]", "]]");
                            // The first row of the UNION ALL is read as the app key and the second
                            // as the user code, so fewer than two rows skips the database.
                            string sqlConfig = string.Format(@"SELECT subvalue FROM [{0}].dbo.sysdata WHERE SubName ='hyyunsms_appkey'
                                                     UNION ALL
                                                     SELECT subvalue FROM [{0}].dbo.sysdata WHERE SubName ='hyyunsms_usercode'", DB_Name);
                            var configlist = masterdb.Select(sqlConfig);
                            if (configlist == null || configlist.Count < 2)
                            {
                                continue;
                            }
                            var SMS_Appkey = configlist[0].GetValue("subvalue", "");
                            var SMS_Usercode = configlist[1].GetValue("subvalue", "");
                            if (string.IsNullOrEmpty(SMS_Appkey) ||
                                string.IsNullOrEmpty(SMS_Usercode))
                            {
                                continue;
                            }
                            // Only a template with Birth_IsAutoSend = 1 and the birthday smsId
                            // triggers birthday sends; without one the birthday step is skipped
                            // but queued messages are still handled.
                            var SmsInfo_Template = masterdb.SelectFirstRow(string.Format(@"SELECT sendtime,sendday FROM [{1}].dbo.SMSInfo_Template WHERE Birth_IsAutoSend = 1 AND smsId = {0}", smsid, DB_Name));
                            if (SmsInfo_Template != null)
                            {
                                // Today's date plus the template's sendtime gives the window
                                // start, e.g. "09:00:00" starts at 09:00 today.
                                DateTime dt = Convert.ToDateTime(dateStr + " " + (Convert.ToString(SmsInfo_Template["sendtime"]) ?? "00:00:00.0000000"));
                                DateTime dt2 = dt.AddMilliseconds(ms);

                                // Both ends are inclusive, so a pass that falls anywhere from dt
                                // through dt + ms sends. Because the sleep is shorter than the
                                // window, more than one pass can fall inside it.
                                if (today.CompareTo(dt) >= 0 && today.CompareTo(dt2) <= 0)
                                {
                                    var sendday = SmsInfo_Template.GetValue("sendday", 0);
                                    // sendday shifts the birthday being matched. With sendday = 3
                                    // on 10 May, cards with birthdays on 13 May are selected, so
                                    // messages go out ahead of the day.
                                    var newtime = today.AddDays(sendday);
                                    var nowmonth = newtime.Month;
                                    var nowday = newtime.Day;
                                    // FOR XML PATH('') concatenates the matching ids into one
                                    // string with a trailing comma, e.g. "12,57,". Cards whose
                                    // sendsmsbirthday equals dateStr are excluded.
                                    string sql = string.Format(@"SELECT (SELECT  CAST(VipCardID AS VARCHAR)+','  FROM [{3}].dbo.nVipCardSign WHERE MONTH(Bbirthday) = {0} AND DAY(Bbirthday) = {1} AND sendsmsbirthday <> '{2}' FOR XML PATH('')) AS vipcardids", nowmonth, nowday, dateStr,DB_Name);
                                    var vipcardidsrow = masterdb.SelectFirstRow(sql);
                                    string vipcardids = vipcardidsrow.GetValue("vipcardids", "");
                                    // An empty string means no card matched, so SmsSend is not
                                    // called.
                                    if (!string.IsNullOrEmpty(vipcardids))
                                    {
                                        SmsSend(masterdb,vipcardids, smsid, SMS_Usercode, SMS_Appkey, DB_Name);
                                    }
                                }
                            }
                            // Second task: flush queued messages. A missing smssendtime row
                            // defaults the window start to midnight.
                            SmsInfo_Template = masterdb.SelectFirstRow(string.Format(@"SELECT value FROM [{0}].dbo.Userconfig WHERE ConfigName ='smssendtime'", DB_Name));
                            DateTime dt3 = Convert.ToDateTime(dateStr + " " + (SmsInfo_Template == null ? "00:00:00.0000000" : SmsInfo_Template.GetValue("value", "00:00:00.0000000")));
                            DateTime dt4 = dt3.AddMilliseconds(ms);
                            if (today.CompareTo(dt3) >= 0 && today.CompareTo(dt4) <= 0)
                            {
                                // Every queued row for this database is sent in this pass, with no
                                // filter on the rows.
                                var BeforeSendSMSlist = masterdb.Select(string.Format(@"SELECT mobile,content,nick,id FROM [{0}].dbo.BeforeSendSMS", DB_Name));
                                if (BeforeSendSMSlist != null && BeforeSendSMSlist.Count > 0)
                                {
                                    foreach (IHashObject SMSdata in BeforeSendSMSlist)
                                    {
                                        try
                                        {
                                            var mobile = SMSdata.GetValue("mobile", "");
                                            var content = SMSdata.GetValue("content", "");
                                            var nick = SMSdata.GetValue("nick", "");
                                            // The stored content is URL-decoded as UTF-8 before it
                                            // is handed to the SMS library.
                                            var statestr = smsSendLib.smsSend.singleMsg(SMS_Usercode, SMS_Appkey, "86", mobile, System.Web.HttpUtility.UrlDecode(content, System.Text.UTF8Encoding.UTF8));
                                            Newtonsoft.Json.Linq.JObject jp = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(statestr);
                                            string State = jp["result"].ToString();
                                            // A result of "0" in the response JSON counts as sent;
                                            // any other value is recorded as a failed send.
                                            string resultstatetext = State == "0" ? "发送成功" : "发送失败";
                                            Vch.PassVch.InsertToAfterSend(mobile, content, nick, resultstatetext);
                                            // The queued row is removed after the result is
                                            // recorded, whatever the outcome. If an exception
                                            // occurs earlier, the row stays queued and is tried
                                            // again on a later pass inside a window.
                                            masterdb.ExecuteNonQuerySQL(string.Format(@"DELETE FROM [{1}].dbo.BeforeSendSMS WHERE id={0}", SMSdata.GetValue("id", 0), DB_Name));
                                        }
                                        catch (Exception ex)
                                        {
                                            // The per-row catch lets the remaining queued messages
                                            // go out after one of them fails.
                                            LogError(string.Format("SMS单据定时发送短信错误：id：{0},错误描述：{1}", SMSdata.GetValue("id", 0), ex.Message));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure abandons the rest of this pass over the databases; the
                        // loop still sleeps and tries again.
                        Log.ErrorFormat("定时发送短信轮询：{0}", ex.Message);
                    }
                }
                Thread.Sleep(ceshiTime);
            }
        }

        /// <summary>
        /// 参数：vip卡，短信模板ID、sms用户code、sms用户key，数据库名称
        /// </summary>
        private static void SmsSend(DbHelper db, string vipcardids, int smsid, string SMS_Usercode, string SMS_Appkey, string DB_Name)
        {

            // A T-SQL batch splits @vipcardids with f_split and loops over the ids with a cursor.
            // For each card it reads the holder's data and the template text for @smsid, replaces
            // each @placeholder with a value, and inserts a row into a temp table. Placeholders
            // with no birthday meaning become '' or 0. senddate is GETDATE() in style 120 cut to
            // 10 characters, e.g. "2024-05-13". The batch returns the rows and drops the table.
            string sqlvipgetdata = string.Format(@" 
                            DECLARE @tempContent VARCHAR(MAX)

                            CREATE TABLE #VipGetDate
                            (
	                            vipcardid	VARCHAR(10),
	                            btel		VARCHAR(200),
	                            smscontent	VARCHAR(2000),
	                            senddate	VARCHAR(20)
                            )

                            DECLARE  @持卡人			VARCHAR(200),
		                             @尾号				VARCHAR(10),
		                             @分支机构			VARCHAR(200),
		                             @仓库				VARCHAR(200),
		                             @门店				VARCHAR(200),
		                             @本次储值金额		NUMERIC(22,2), 
		                             @储值余额			NUMERIC(22,2),
		                             @本次消费金额		NUMERIC(22,2),
		                             @本次积分			NUMERIC(22,2),
		                             @积分余额			NUMERIC(22,2),
		                             @本次储值结算金额	NUMERIC(22,2),
		                             @原积分余额		NUMERIC(22,2),
		                             @原储值余额		NUMERIC(22,2),
		                             @兑换积分			NUMERIC(22,2),
		                             @转储值金额		NUMERIC(22,2),
		                             @vipcardid			INT,
		                             @btel				VARCHAR(200)
		 
                            DECLARE VtempCursor CURSOR FOR 
	                            SELECT a FROM [{0}].DBO.f_split(@vipcardids,',')
	
                            OPEN VtempCursor 

                            FETCH NEXT FROM VtempCursor INTO @vipcardid

                            WHILE @@FETCH_STATUS = 0
                            BEGIN
	                            SELECT	@btel = v.btel,
			                            @持卡人 = V.bname,
			                            @尾号 = CASE WHEN LEN(v.VipCardCode)>=4 THEN RIGHT(v.VipCardCode,4) ELSE v.VipCardCode END,
			                            @分支机构 = CASE
							                            WHEN EXISTS(SELECT TOP 1 1 FROM [{0}].dbo.sysdata WHERE SubName = 'proinfo' AND SubValue = '2')
								                            THEN (SELECT fullname FROM [{0}].dbo.stype WHERE typeid = v.jkStypeId)
							                            ELSE 
								                            ''
						                            END,
			                            @仓库 = '',
			                            @门店 = '',
			                            @本次储值金额 = 0,
			                            @储值余额 = V.cZyeMoney,
			                            @本次消费金额 = 0,
			                            @本次积分 = 0,
			                            @积分余额 = V.totalCent,
			                            @本次储值结算金额 = 0,
			                            @原积分余额 = v.totalCent,
			                            @原储值余额 = v.cZyeMoney,
			                            @兑换积分 = 0,
			                            @转储值金额 = 0
	                            FROM	[{0}].dbo.nVipCardSign V
	                            WHERE	V.VipCardID = @vipcardid
	
	                            SELECT @tempContent = tempContent FROM [{0}].dbo.SMSInfo_Template WHERE smsId = @smsid 
	
	                            SET @tempContent = REPLACE(@tempContent,'@持卡人',@持卡人)
	                            SET @tempContent = REPLACE(@tempContent,'@尾号',@尾号)
	                            SET @tempContent = REPLACE(@tempContent,'@分支机构',@分支机构)
	                            SET @tempContent = REPLACE(@tempContent,'@仓库',@仓库)
	                            SET @tempContent = REPLACE(@tempContent,'@门店',@门店)
	                            SET @tempContent = REPLACE(@tempContent,'@本次储值金额',@本次储值金额)
	                            SET @tempContent = REPLACE(@tempContent,'@储值余额',@储值余额)
	                            SET @tempContent = REPLACE(@tempContent,'@本次消费金额',@本次消费金额)	
	                            SET @tempContent = REPLACE(@tempContent,'@本次积分',@本次积分)
	                            SET @tempContent = REPLACE(@tempContent,'@积分余额',@积分余额)
	                            SET @tempContent = REPLACE(@tempContent,'@本次储值结算金额',@本次储值结算金额)
	                            SET @tempContent = REPLACE(@tempContent,'@原积分余额',@原积分余额)
	                            SET @tempContent = REPLACE(@tempContent,'@原储值余额',@原储值余额)
	                            SET @tempContent = REPLACE(@tempContent,'@兑换积分',@兑换积分)
	                            SET @tempContent = REPLACE(@tempContent,'@转储值金额',@转储值金额)
	                            SET @tempContent = REPLACE(@tempContent,'@系统时间',CONVERT(VARCHAR(20),GETDATE(),120))
	
	                            INSERT INTO #VipGetDate(vipcardid,btel,smscontent,senddate)VALUES(@vipcardid,@btel,@tempContent,CONVERT(VARCHAR(10),GETDATE(),120))          
	
	
	                            FETCH NEXT FROM VtempCursor INTO @vipcardid
                            END

                            CLOSE VtempCursor
                            DEALLOCATE VtempCursor

                            SELECT * FROM #VipGetDate

                            DROP TABLE #VipGetDate
            ", DB_Name);
            // The ids and template id are bound as parameters; only DB_Name is formatted into the
            // text.
            db.AddParameter("@vipcardids", vipcardids);
            db.AddParameter("@smsid", smsid);
            //注意是通过哪台数据库进行操作（masterdb）
            var vipgetdate = db.ExecuteSQL(sqlvipgetdata);
            // Declared outside the loop so the catch block can log which card failed.
            string vipcardid = "";
            foreach (System.Data.DataRow drow in vipgetdate.Rows)
            {
                try
                {
                    vipcardid = drow["vipcardid"].ToString();
                    var statestr = smsSendLib.smsSend.singleMsg(SMS_Usercode, SMS_Appkey, "86", drow["btel"].ToString(), drow["smscontent"].ToString());

                    Newtonsoft.Json.Linq.JObject jp = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(statestr);
                    string State = jp["result"].ToString();

                    // Only a "0" result stamps sendsmsbirthday, so the card drops out of the
                    // birthday query for that date while failed cards stay selectable on later
                    // passes.
                    if (State == "0")
                    {
                        db.AddParameter("@vipcardid", vipcardid);
                        db.AddParameter("@senddate", drow["senddate"].ToString());
                        int rows = db.ExecuteNonQuerySQL(string.Format(@"update [{0}].dbo.nVipCardSign set sendsmsbirthday = @senddate where VipCardID = @vipcardid ", DB_Name));
                    }
                    // Logs the raw response, the phone number and the content for every row whose
                    // response was parsed, whatever the result.
                    LogInfo(string.Format("VIP自动发送短信成功：{0}、手机号：{1}、内容{2}", statestr, drow["btel"].ToString(), drow["smscontent"].ToString()));
                }
                catch (Exception ex)
                {
                    LogError(string.Format("VIP自动发送短信错误：vipcardid：{0},错误描述：{1}", vipcardid, ex.Message));
                }
            }
        }
        private static void LogInfo(string msg)
        {
            Carpa.Logging.Log.Info(msg);
        }

        private static void LogError(string msg)
        {
            Carpa.Logging.Log.Error(msg);
        }

        /// <summary>
        /// After a one-second pause, issues an HTTP GET for Default.gaml on the host of the current
        /// request, so the site receives a request. Any failure, including having no current
        /// HttpContext, is only logged.
        /// </summary>
        public static void ApplictionStart()
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                // The URL is always built with http and the authority (host and port) of the
                // current request.
                string requestUrl = string.Format("http://{0}/Default.gaml", System.Web.HttpContext.Current.Request.Url.Authority);
                Carpa.Logging.Log.Info(string.Format("触发Application_End事件,正在重新启动网站:{0}", requestUrl));
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(requestUrl);
                var response = (System.Net.HttpWebResponse)request.GetResponse();
                var stream = response.GetResponseStream();
            }
            catch (Exception ex)
            {
                Carpa.Logging.Log.Error(string.Format("触发Application_End事件,重新启动网站失败:{0}", ex.Message));
            }
        }
    }

}
