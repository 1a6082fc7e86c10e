/*
 * Exposes one login-protected web method that binds the WMS account. It passes the trimmed company
 * name, password and user name, along with a new DbHelper, to WmsTransfer.WmsUtils.ProductBind and
 * returns its result. After a successful bind it invalidates the SysData cache.
 */
using System;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Data;
using Carpa.Web.Script;
using System.Data.SqlClient;
using System.Data;
using Carpa.Data.DSO;
using Carpa.Data.Linq;
using CarpaServer.WMS;
using CarpaServer.WMS.StoreReport;
using CarpaServer.WMS.AllotDeduction;
using CarpaServer.WMS.PurchaseDeduction;
using CarpaServer.WMS.BillInvoice;

namespace CarpaServer.WMS
{
    [NeedLogin]
    public class WMSBindService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public IHashObject WMSBind(IHashObject data)
        {
            IHashObject result = new HashObject();
            try
            {
                result = WmsTransfer.WmsUtils.ProductBind(
                    data.GetValue("companyname", "").Trim(),
                    data.GetValue("password", "").Trim(),
                    data.GetValue("username", "").Trim(),AppUtils.CreateDbHelper());
                // Clearing the cache makes later SysData reads pick up values written during the
                // bind.
                SysData.InvalidateCache();
            }
            catch (Exception ex)
            {
                AppUtils.writeLogInfo(string.Format("账号绑定错误：{0}", ex.Message));
                // The detailed error goes only to the log; the caller receives a fixed prompt
                // telling them to check the entered details.
                throw new Exception("【系统提示】\n\n账号绑定失败，请检查相关信息！");
            }
            return result;
        }
    }

}
