/*
 * Handles syncing base type data with the WMS side, behind a login check. Initialize puts a
 * WmsGtypeDataSource built from the page parameters into Context for the page to render.
 * saveSyncData and delSyncData each open their own DbHelper and pass the typeids string to
 * WmsSyncDealInfo to add or remove sync records.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using WmsTransfer.BaseSync;


namespace CarpaServer.WMS.BaseSync
{
    [NeedLogin]
    public class WmsGtypeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            //组织数据源，往Context中放入一个包含【数据】的【对象】，交由【前台】处理
            Context["WmsGtypeDataSource"] = new WmsGtypeDataSource(PageParams); //与JXC一致的写法
        }

        /// <summary>
        /// 保存对象
        /// </summary>
        /// <param name="typeids"></param>
        [WebMethod]
        public IHashObject saveSyncData(string typeids)
        {
            // Both keys start as empty strings, so the caller always gets title and errorinfo,
            // even when addBtypeInfo returns null.
            IHashObject result = new HashObject();
            result["title"] = "";
            result["errorinfo"] = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject tempRes = WmsSyncDealInfo.addBtypeInfo(dbHelper, typeids);
                if (tempRes != null)
                {
                    result["title"] = tempRes["title"];
                    result["errorinfo"] = tempRes["errorinfo"];
                }
            }
            return result;

        }

        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="typeids"></param>
        [WebMethod]
        public void delSyncData(string typeids)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                WmsSyncDealInfo.delBtypeSync(dbHelper, typeids);
            }

        }

    }
}
