/*
 * Builds a WMS login link from stored settings: the company name, user name and password from
 * SysData, plus source "Web", go to WmsUtils.Login, and its result is appended to WMSLoginUrl.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CarpaServer.WMS
{
    [NeedLogin]
    public class WMSLoginService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// 获取Wms系统登陆链接
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string LoginUrl()
        {
            IHashObject account = new HashObject();
            account["CompanyName"] = SysData.wms_companyname;
            account["UserName"] = SysData.wms_username;
            account["Password"] = SysData.wms_password;
            account["Source"] = "Web";
            // The value returned by Login is concatenated directly after WMSLoginUrl, with no
            // separator added.
            return SysData.WMSLoginUrl + WmsTransfer.WmsUtils.Login(account);
        }
    }
}
