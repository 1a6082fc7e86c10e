// 替身：短信网关的客户端库 smsSendLib。各调用把请求以 JSON POST 到配置 appSettings["SmsGatewayUrl"] 所指的网关，
// 答其回应的正文；没有配置网关时（这里没有短信网关）答 {"result":"-1","errmsg":…}，调用者按发送失败处理。
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace smsSendLib
{
    /// <summary>一个收信号码</summary>
    public class Tel
    {
        /// <summary>国家代码，如 86</summary>
        public string NationCode { get; set; }

        public string Mobile { get; set; }
    }

    public static class smsSend
    {
        /// <summary>验证账号</summary>
        public static string checkAccountInfo(string appId, string appKey)
        {
            return Post("checkaccount", new { appId, appKey });
        }

        /// <summary>发给一个号码</summary>
        public static string singleMsg(string appId, string appKey, string nationCode, string mobile, string content)
        {
            return Post("singlemsg", new { appId, appKey, tel = new Tel { NationCode = nationCode, Mobile = mobile }, content });
        }

        /// <summary>同一内容发给多个号码</summary>
        public static string customMultiMsg(string appId, string appKey, List<Tel> tels, string content)
        {
            return Post("multimsg", new { appId, appKey, tel = tels, content });
        }

        /// <summary>新建短信模板（content 为模板正文，remark 为说明），答 {"result":0,"id":模板号,"status":审核状态}</summary>
        public static string createTemplate(string appId, string appKey, string content, string remark)
        {
            return Post("createtemplate", new { appId, appKey, content, remark });
        }

        /// <summary>修改短信模板</summary>
        public static string modifyTemplate(string appId, string appKey, string content, string remark, int templateId)
        {
            return Post("modifytemplate", new { appId, appKey, content, remark, id = templateId });
        }

        /// <summary>查询短信模板的审核状态</summary>
        public static string querySmsTemplateState(string appId, string appKey, int templateId)
        {
            return Post("querytemplate", new { appId, appKey, id = templateId });
        }

        private static string Post(string action, object request)
        {
            string url = ConfigurationManager.AppSettings["SmsGatewayUrl"];
            if (string.IsNullOrEmpty(url))
                return JsonConvert.SerializeObject(new { result = "-1", errmsg = "没有配置短信网关（SmsGatewayUrl）" });
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(url.TrimEnd('/') + "/" + action, JsonConvert.SerializeObject(request));
            }
        }
    }
}
