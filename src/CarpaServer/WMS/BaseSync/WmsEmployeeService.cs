/*
 * Page service for syncing employees to WMS. Initialize exposes a WmsEtypeDataSource. saveSyncData
 * passes the selected type ids to WmsSyncDealInfo.addEtypeInfo and returns its title and
 * errorinfo. delSyncData passes the ids to delEtypeSync. Each web method opens its own DbHelper.
 */
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Windows.Forms;
using CarpaServer.Session;
using WmsTransfer.BaseSync;

namespace CarpaServer.WMS.BaseSync
{
    [Carpa.Web.Script.NeedLogin]
    public class WmsEmployeeService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["WmsEtypeDataSource"] = new CarpaServer.WMS.BaseSync.WmsEtypeDataSource(PageParams);
        }

        [Carpa.Web.Ajax.WebMethod]
        public IHashObject saveSyncData(string typeids)
        {
            // Both fields start empty, so the caller gets a blank title and errorinfo when
            // addEtypeInfo returns null.
            IHashObject rt = new Carpa.Web.Script.HashObject();
            rt["title"] = "";
            rt["errorinfo"] = "";
            using (Carpa.Web.Script.DbHelper db = CarpaServer.AppUtils.CreateDbHelper())
            {
                IHashObject retCode = WmsSyncDealInfo.addEtypeInfo(db, typeids);
                if (retCode != null)
                {
                    rt["title"] = retCode["title"];
                    rt["errorinfo"] = retCode["errorinfo"];
                }
            }
            return rt;
        }

        [Carpa.Web.Ajax.WebMethod]
        public void delSyncData(string typeids)
        {
            using (Carpa.Web.Script.DbHelper db = CarpaServer.AppUtils.CreateDbHelper())
            {
                WmsSyncDealInfo.delEtypeSync(db, typeids);
            }
        }
    }
}
