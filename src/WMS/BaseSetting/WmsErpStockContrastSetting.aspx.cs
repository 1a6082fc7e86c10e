/*
 * Login-required page service for the stock settings page, built the same way as the product
 * settings service. Each web method opens its own DbHelper, passes it to a WmsTransfer.WmsUtils
 * call and disposes it when the call returns. doDownInfo calls GetStockInfo with the given type,
 * and doSaveSetting hands the submitted list to SaveStock. doQueryLocaltionStockInfo calls
 * QueryLocaltionBaseInfo.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.WebControls;
using Carpa.Web.Script;

using AjaxPro;
using CarpaServer;
using Enyim.Caching;
using Enyim.Caching.Memcached;
using System.Net.Sockets;
using WmsTransfer;

namespace CarpaServer.WMS.BaseSetting
{
    [NeedLogin]
    public class WmsErpStockContrastSettingService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public IHashObjectList doDownInfo(int type)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {

                return WmsTransfer.WmsUtils.GetStockInfo(db, type);

            }
        }

        [WebMethod]
        public bool doSaveSetting(IList list)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.SaveStock(db, list);
            }
        }

        [WebMethod]
        public IHashObjectList doQueryLocaltionStockInfo(int type)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Passes the fixed value 1 as the second argument, where the product settings page
                // passes 6; type is passed through unchanged.
                return WmsTransfer.WmsUtils.QueryLocaltionBaseInfo(db, 1, type);
            }
        }



    }
}
