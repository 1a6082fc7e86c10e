/*
 * Handles WMS sync for btype records. The page gets a paged data source that lists them through
 * Web_QueryWmsBTypeSync with iswmssync set to "0". saveSyncData passes a comma-separated id list
 * to WmsSyncDealInfo.addBtypeInfo and returns that call's title and errorinfo. delSyncData passes
 * the same kind of list to delBtypeSync. Each call uses its own disposed DbHelper.
 */
#region

using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

#endregion

namespace CarpaServer.WMS.BaseSync
{
    [NeedLogin]
    public class WmsBtypeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["WmsBtypeDataSource"] = new WmsBtypeDataSource(PageParams);
        }

        [WebMethod]
        public IHashObject saveSyncData(string typeids)
        {
            IHashObject retInfo = new HashObject();
            retInfo["title"] = "";
            retInfo["errorinfo"] = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject syncInfo = WmsTransfer.BaseSync.WmsSyncDealInfo.addBtypeInfo(dbHelper,typeids);
                // When the sync returns null, the reply keeps its empty title and errorinfo.
                if (syncInfo != null)
                {
                    retInfo["title"] = syncInfo["title"];
                    retInfo["errorinfo"] = syncInfo["errorinfo"];
                }
            }
            return retInfo;
        }

        [WebMethod]
        public void delSyncData(string typeids)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                WmsTransfer.BaseSync.WmsSyncDealInfo.delBtypeSync(dbHelper,typeids);
            }
        }
    }

    [System.Serializable]
    public class WmsBtypeDataSource : XWDbPagerDataSource
    {
        public WmsBtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Both values overwrite whatever the page sent under these keys.
            queryParams["operatorid"] = UserInfo.UserID;//当前单据操作员
            queryParams["iswmssync"] = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is written as 0 or 1 on every query, so it follows the pager's current
            // mode.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWmsBTypeSync", queryParams);
        }
    }

}
