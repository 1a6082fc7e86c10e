/*
 * Page service for a settings page that matches WMS consumer records against local records. Each
 * web method opens its own DbHelper, hands it to a WmsTransfer.WmsUtils helper and disposes it
 * when the call returns. No state is kept between calls.
 */
using System.Collections.Generic;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Collections;

namespace CarpaServer.WMS.BaseSetting
{
    #region 摘    要：供应商信息对照
    /// <summary>
    /// NeedLogin requires a logged-in session before any of these methods can run.
    /// </summary>
    [NeedLogin]
    public class WmsErpConsumerContrastSettingService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public IHashObjectList doDownInfo(int type)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.GetConsumerInfo(dbHelper, type);
            }
        }

        [WebMethod]
        public bool doSaveSetting(IList list)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.SaveConsumer(dbHelper, list);
            }
        }

        [WebMethod]
        public IHashObjectList doQueryLocaltionBtypeInfo(int type)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The first argument is fixed at 2, and only the second one, type, comes from the
                // caller.
                return WmsTransfer.WmsUtils.QueryLocaltionBaseInfo(dbHelper, 2, type);
            }
        }
    }
    #endregion
}
