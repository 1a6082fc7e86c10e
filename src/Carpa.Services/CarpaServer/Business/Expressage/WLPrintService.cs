/*
 * Stores shipping details for a bill and builds printable electronic waybills. Initialize gives
 * the page its passed-in data, the list of express companies not marked deleted, and today's date.
 * SetWLPrintSetInfo runs one SQL batch that updates or inserts the BillExpressage row for a bill.
 * ConnectKDApi looks up the current user's waybill account and submits the order through
 * KdApiEOrder. It then raises small font sizes in each returned HTML template and caches the
 * templates per session, so the client gets back only cache ids. ClearPrintCache later drops every
 * template cached for the session.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Logging;
using System.Text.RegularExpressions;
namespace CarpaServer.Expressage{
    public class WLPrintService:PageService{

        public override void Initialize()
        {
            base.Initialize();
            // When the page is opened without "initData", the client gets an empty object instead
            // of nothing.
            IHashObject data=PageParams.GetValue<IHashObject>("initData",new HashObject());
            Context["initData"] = data;

            Context["expressData"] = GetExpressInfo();

            // This is the server's local date in yyyy-MM-dd form, for example "2000-01-31", and
            // serves as the earliest selectable date.
            Context["minDate"] = DateTime.Now.ToString("yyyy-MM-dd");
        }
        public IHashObjectList GetExpressInfo()
        {
            // Only express companies with deleted = 0 are offered. Each row has just its id and
            // name.
            string sql = "select id,name from Express where deleted = 0";
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                return dbhelper.Select(sql);
            }
        }

        [NeedSyncProxyAttribute,WebMethod]
        public int SetWLPrintSetInfo(IHashObject data)
        {
            // The batch picks one of three paths. When @vchcode is -1 and a row with this billguid
            // exists, it updates the row with that billguid whose vchcode is -1. When @vchcode is
            // not -1 and a row with that vchcode exists, it updates that row by vchcode. Otherwise
            // it inserts a new row, and only the insert writes billguid. For example, a first save
            // with vchcode "-1" and billguid "g1" inserts a row. A second save with the same pair
            // updates that row.
            string sql = 
                         @" if exists(select top 1 1 from BillExpressage where billguid = @billguid)
                                and @vchcode = -1
                            begin
                                update  BillExpressage 
                                set     jName=@jName,
                                        jDWName=@jDWName,
                                        jAddress=@jAddress,
                                        jPhone=@jPhone,
                                        jPostal=@jPostal,
                                        jAddress_sheng=@jAddress_sheng,
                                        jAddress_shi=@jAddress_shi,
                                        jAddress_qu=@jAddress_qu,
                                        jTel=@jTel,
                                        sName=@sName,
                                        sDWName=@sDWName,
                                        sAddress=@sAddress,
                                        sPhone=@sPhone,
                                        sPostal=@sPostal,
                                        sAddress_sheng=@sAddress_sheng,
                                        sAddress_shi=@sAddress_shi,
                                        sAddress_qu=@sAddress_qu,
                                        sTel=@sTel,
                                        goodsName=@goodsName,
                                        goodsQuantity=@goodsQuantity,
                                        goodsCode=@goodsCode,
                                        goodsPrice=@goodsPrice,
                                        goodsWeight=@goodsWeight,
                                        goodsVol=@goodsVol,
                                        goodsDesc=@goodsDesc,
                                        [weight]=@weight,
                                        quantity=@quantity,
                                        volume=@volume,
                                        remark=@remark,
                                        payType=@payType,
                                        isNotice=@isNotice,
                                        logisticCode=@logisticCode,
                                        cost=@cost,
                                        otherCost=@otherCost,
                                        wlType=@wlType,
                                        startDate=@startDate,
                                        startDateTime=@startDateTime,
                                        endDate=@endDate,
                                        endDateTime=@endDateTime,
                                        printType=@printType,
                                        thrOrderCode=@thrOrderCode,
                                        TemplateSize = @TemplateSize  
                                where   billguid = @billguid
                                        and vchcode = -1
                            end
                            else
                            begin
                                if exists(select top 1 1 from BillExpressage where vchcode = @vchcode)
                                    and @vchcode <> -1
                                begin                            
                                    update  BillExpressage 
                                    set     jName=@jName,
                                            jDWName=@jDWName,
                                            jAddress=@jAddress,
                                            jPhone=@jPhone,
                                            jPostal=@jPostal,
                                            jAddress_sheng=@jAddress_sheng,
                                            jAddress_shi=@jAddress_shi,
                                            jAddress_qu=@jAddress_qu,
                                            jTel=@jTel,
                                            sName=@sName,
                                            sDWName=@sDWName,
                                            sAddress=@sAddress,
                                            sPhone=@sPhone,
                                            sPostal=@sPostal,
                                            sAddress_sheng=@sAddress_sheng,
                                            sAddress_shi=@sAddress_shi,
                                            sAddress_qu=@sAddress_qu,
                                            sTel=@sTel,
                                            goodsName=@goodsName,
                                            goodsQuantity=@goodsQuantity,
                                            goodsCode=@goodsCode,
                                            goodsPrice=@goodsPrice,
                                            goodsWeight=@goodsWeight,
                                            goodsVol=@goodsVol,
                                            goodsDesc=@goodsDesc,
                                            [weight]=@weight,
                                            quantity=@quantity,
                                            volume=@volume,
                                            remark=@remark,
                                            payType=@payType,
                                            isNotice=@isNotice,
                                            logisticCode=@logisticCode,
                                            cost=@cost,
                                            otherCost=@otherCost,
                                            wlType=@wlType,
                                            startDate=@startDate,
                                            startDateTime=@startDateTime,
                                            endDate=@endDate,
                                            endDateTime=@endDateTime,
                                            printType=@printType,
                                            thrOrderCode=@thrOrderCode,
                                            TemplateSize = @TemplateSize  
                                    where   vchcode=@vchcode
                                end                                        
                                else 
                                begin
                                    insert into BillExpressage
                                    (
                                        vchcode,
                                        jName,
                                        jDWName,
                                        jAddress,
                                        jPhone,
                                        jPostal,
                                        jAddress_sheng,
                                        jAddress_shi,
                                        jAddress_qu,
                                        jTel,sName,
                                        sDWName,
                                        sAddress,
                                        sPhone,
                                        sPostal,
                                        sAddress_sheng,
                                        sAddress_shi,
                                        sAddress_qu,
                                        sTel,
                                        goodsName,
                                        goodsQuantity,
                                        goodsCode,
                                        goodsPrice,
                                        goodsWeight,
                                        goodsVol,
                                        goodsDesc,
                                        [weight],
                                        quantity,
                                        volume,
                                        remark,
                                        payType,
                                        isNotice,
                                        logisticCode,
                                        cost,
                                        otherCost,
                                        wlType,
                                        startDate,
                                        startDateTime,
                                        endDate,
                                        endDateTime,
                                        printType,
                                        thrOrderCode,
                                        billguid,
                                        TemplateSize
                                    )values(
                                        @vchcode,
                                        @jName,
                                        @jDWName,
                                        @jAddress,
                                        @jPhone,
                                        @jPostal,
                                        @jAddress_sheng,
                                        @jAddress_shi,
                                        @jAddress_qu,
                                        @jTel,
                                        @sName,
                                        @sDWName,
                                        @sAddress,
                                        @sPhone,
                                        @sPostal,
                                        @sAddress_sheng,
                                        @sAddress_shi,
                                        @sAddress_qu,
                                        @sTel,@goodsName,
                                        @goodsQuantity,
                                        @goodsCode,
                                        @goodsPrice,
                                        @goodsWeight,
                                        @goodsVol,
                                        @goodsDesc,
                                        @weight,
                                        @quantity,
                                        @volume,
                                        @remark,
                                        @payType,
                                        @isNotice,
                                        @logisticCode,
                                        @cost,
                                        @otherCost,
                                        @wlType,
                                        @startDate,
                                        @startDateTime,
                                        @endDate,
                                        @endDateTime,
                                        @printType,
                                        @thrOrderCode,
                                        @billguid,
                                        @TemplateSize
                                    )
                                end
                            end";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // vchcode is the only key read here with no default. It decides which update path
                // applies, or whether a row is inserted.
                dbHelper.AddParameter("@vchcode", data.GetValue<string>("vchcode"));
                dbHelper.AddParameter("@jName", data.GetValue<string>("jName",""));
                dbHelper.AddParameter("@jDWName", data.GetValue<string>("jDWName",""));
                dbHelper.AddParameter("@jAddress", data.GetValue<string>("jAddress",""));
                dbHelper.AddParameter("@jPhone", data.GetValue<string>("jPhone",""));
                dbHelper.AddParameter("@jPostal", data.GetValue<string>("jPostal",""));
                dbHelper.AddParameter("@jAddress_sheng", data.GetValue<string>("jAddress_sheng",""));
                dbHelper.AddParameter("@jAddress_shi", data.GetValue<string>("jAddress_shi",""));
                dbHelper.AddParameter("@jAddress_qu", data.GetValue<string>("jAddress_qu",""));
                dbHelper.AddParameter("@jTel", data.GetValue<string>("jTel",""));
                dbHelper.AddParameter("@sName", data.GetValue<string>("sName",""));
                dbHelper.AddParameter("@sDWName", data.GetValue<string>("sDWName",""));
                dbHelper.AddParameter("@sAddress", data.GetValue<string>("sAddress",""));
                dbHelper.AddParameter("@sPhone", data.GetValue<string>("sPhone",""));
                dbHelper.AddParameter("@sPostal", data.GetValue<string>("sPostal",""));
                dbHelper.AddParameter("@sAddress_sheng", data.GetValue<string>("sAddress_sheng",""));
                dbHelper.AddParameter("@sAddress_shi", data.GetValue<string>("sAddress_shi",""));
                dbHelper.AddParameter("@sAddress_qu", data.GetValue<string>("sAddress_qu",""));
                dbHelper.AddParameter("@sTel", data.GetValue<string>("sTel",""));
                dbHelper.AddParameter("@goodsName", data.GetValue<string>("goodsName",""));
                // goodsQuantity and quantity are read as integers that default to 1. Amounts such
                // as price, weight, volume and cost are passed as strings that default to "0".
                // Text fields default to an empty string.
                dbHelper.AddParameter("@goodsQuantity", data.GetValue<int>("goodsQuantity",1));
                dbHelper.AddParameter("@goodsCode", data.GetValue<string>("goodsCode",""));
                dbHelper.AddParameter("@goodsPrice", data.GetValue<string>("goodsPrice","0"));
                dbHelper.AddParameter("@goodsWeight", data.GetValue<string>("goodsWeight","0"));
                dbHelper.AddParameter("@goodsVol", data.GetValue<string>("goodsVol","0"));
                dbHelper.AddParameter("@goodsDesc", data.GetValue<string>("goodsDesc",""));
                dbHelper.AddParameter("@weight", data.GetValue<string>("weight","0"));
                dbHelper.AddParameter("@quantity", data.GetValue<int>("quantity",1));
                dbHelper.AddParameter("@volume", data.GetValue<string>("volume","0"));
                dbHelper.AddParameter("@remark", data.GetValue<string>("remark",""));
                dbHelper.AddParameter("@payType", data.GetValue<string>("payType",""));
                dbHelper.AddParameter("@isNotice", data.GetValue<string>("isNotice",""));
                dbHelper.AddParameter("@logisticCode", data.GetValue<string>("logisticCode",""));
                dbHelper.AddParameter("@cost", data.GetValue<string>("cost","0"));
                dbHelper.AddParameter("@otherCost", data.GetValue<string>("otherCost","0"));
                dbHelper.AddParameter("@wlType", data.GetValue<string>("wlType",""));
                dbHelper.AddParameter("@startDate", data.GetValue<string>("startDate",""));
                dbHelper.AddParameter("@startDateTime", data.GetValue<string>("startDateTime",""));
                dbHelper.AddParameter("@endDate", data.GetValue<string>("endDate",""));
                dbHelper.AddParameter("@endDateTime", data.GetValue<string>("endDateTime",""));
                dbHelper.AddParameter("@printType", data.GetValue<string>("printType","0"));
                dbHelper.AddParameter("@thrOrderCode", data.GetValue<string>("thrOrderCode",""));
                // billguid only matters on the -1 path and on insert. The update by vchcode leaves
                // the stored billguid unchanged.
                dbHelper.AddParameter("@billguid", data.GetValue<string>("billguid",""));
                dbHelper.AddParameter("@TemplateSize", data.GetValue<string>("TemplateSize",""));

                // The caller gets the count reported by ExecuteNonQuerySQL for the whole batch.
                return dbHelper.ExecuteNonQuerySQL(sql);

               
            }
        }

        //提交电子面单模版打印
        [NeedSyncProxyAttribute,WebMethod]
        public IHashObject ConnectKDApi(IHashObject data)
        {
            // The reply always carries "success" and "reason". "printData" is added only when the
            // order succeeds.
            IHashObject reJson = new HashObject();

            // The waybill account belongs to the logged-in user. Without one, the method returns
            // straight away with a fixed reason and makes no external call.
            IHashObject eOrderAccount = new KDBirdInfoService().GetInfo(UserInfo.UserID);
            if (eOrderAccount == null)
            {
                reJson["success"] = false;
                reJson["reason"] = "未设置快递鸟账号信息!";
                return reJson;
            }
            // The account's businessId and appKey go to the order client together with the order
            // data from the page.
            KdApiEOrder api = new KdApiEOrder(eOrderAccount["businessId"].ToString(), eOrderAccount["appKey"].ToString(), data);
            // The result is a JSON string, deserialized below into WLRsultEntity. Success, Reason,
            // PrintTemplate, SubCount and SubPrintTemplates are read from it.
            string result = api.orderTracesSubByJson();

           
            JavaScriptSerializer objSerializerBill = JavaScriptSerializer.CreateInstance();
            WLRsultEntity wLEntity = objSerializerBill.Deserialize<WLRsultEntity>(result);

            reJson["success"] = wLEntity.Success;
            reJson["reason"] = wLEntity.Reason;
            if (wLEntity.Success == true)
            {
                IHashObjectList printDataList = new HashObjectList();

                IHashObject printData = new HashObject();
                // Each template is cached under the current session with a new GUID key in "N"
                // format (32 hex digits, no hyphens). The client receives only the key and the
                // session id and fetches the HTML with them.
                string id = Guid.NewGuid().ToString("N");
                SessionCacheManager.Add(Session.SessionID, id, SetMinFontSize(wLEntity.PrintTemplate));
                printData["htmlStrId"] = id;
                printData["sessionId"] = Session.SessionID;
                printDataList.Add(printData);

                // The main template always comes first in printDataList. When SubCount is
                // positive, one entry follows for each element of SubPrintTemplates, in order.
                if (wLEntity.SubCount > 0)
                {
                    
                    foreach (string print in wLEntity.SubPrintTemplates)
                    {
                        IHashObject printExp = new HashObject();
                        string idExp = Guid.NewGuid().ToString("N");
                        SessionCacheManager.Add(Session.SessionID, idExp, SetMinFontSize(print));
                        printExp["htmlStrId"] = idExp;
                        printExp["sessionId"] = Session.SessionID;
                        printDataList.Add(printExp);
                    }
                }

                reJson["printData"] = printDataList;
            }
            else
            {
                // A rejected order is only written to the debug log with the time and reason. The
                // caller learns of it through success = false and the reason in the reply.
                Log.DebugFormat("电子面单报错：时间：{0}，原因：{1}", DateTime.Now, wLEntity.Reason);
            }
           
            return reJson;
        }

        /// <summary>
        /// 处理打印最小的字体不能小于13px
        /// </summary>
        private string SetMinFontSize(string str)
        {
            try
            {
                // The lookbehind matches exactly two digits plus "px;" after "font-size:", with
                // any spacing and in any letter case. Sizes with one or three digits are not
                // touched.
                Regex rg = new Regex(@"(?<=font-size:\s*)\d\dpx;", RegexOptions.IgnoreCase);
                MatchCollection matchCol = rg.Matches(str);
                // Matches are handled from last to first, so an edit never moves the index of a
                // match still waiting to be handled.
                foreach (Match item in matchCol.Cast<Match>().Reverse())
                {
                    string num = item.ToString();
                    // The first two characters of a match are its digits. For example, "10px;"
                    // gives 10, which is below 13, so it becomes "13px;". "14px;" is kept.
                    if (int.Parse(num.Substring(0, 2)) < 13)
                    {
                        str = str.Remove(item.Index, item.Length).Insert(item.Index, "13px;");
                    }
                }
            }
            catch
            {

            }
            // Any exception inside the try is ignored, and the string comes back with the edits
            // made so far. A null input makes Regex.Matches throw, so null is returned.
            return str;
        }

        [NeedSyncProxyAttribute,WebMethod]
        public void ClearPrintCache()
        {
            // This removes every template cached for the session, including those from earlier
            // ConnectKDApi calls.
            SessionCacheManager.Clear(Session.SessionID);
        }


    }
}
