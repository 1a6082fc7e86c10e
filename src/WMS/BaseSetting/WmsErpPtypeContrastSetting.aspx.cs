/*
 * Login-required page service for the product settings page. Each web method opens its own
 * DbHelper, passes it to a WmsTransfer.WmsUtils call, returns that call's result and disposes the
 * helper when the call ends. doDownInfo hands the request hash to GetPtypeSKUInfo, doSaveSetting
 * hands the submitted list to SavePtype, and doQueryLocaltionPtypeInfo calls
 * QueryLocaltionBaseInfo.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using Carpa.Web.WebControls;
using Carpa.Web.Script;
using AjaxPro;
using Carpa.Logging;
using Carpa.Web.Ajax;
using Enyim.Caching;
using Enyim.Caching.Memcached;
using Newtonsoft.Json.Linq;
using Carpa.Web;
using System.Net.Sockets;


using WmsTransfer;

namespace CarpaServer.WMS.BaseSetting
{
    [NeedLogin]
    public class WmsErpPtypeContrastSettingService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

        }

        [WebMethod]
        public IHashObjectList doDownInfo(IHashObject par)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.GetPtypeSKUInfo(db, par);
            }
        }

        [WebMethod]
        public bool doSaveSetting(IList list)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
               return WmsTransfer.WmsUtils.SavePtype(db,list);
            }
        }

        [WebMethod]
        public IHashObjectList doQueryLocaltionPtypeInfo(int type)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Passes the fixed value 6 as the second argument, where the stock settings page
                // passes 1 to the same method; type is passed through unchanged.
                return WmsTransfer.WmsUtils.QueryLocaltionBaseInfo(db,6,type);
            }
            
       }



    }
}
