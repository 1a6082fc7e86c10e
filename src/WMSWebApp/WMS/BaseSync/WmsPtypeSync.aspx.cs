/*
 * Shows the rows of Web_QueryWmsPTypeSync in a pager and lets the page add or delete sync entries
 * for the typeids it selects. saveSyncData and delSyncData hand the typeids string to
 * WmsTransfer.BaseSync.WmsSyncDealInfo on a helper they open and dispose. saveSyncData passes the
 * returned title and error text back to the page.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;

namespace CarpaServer.WMS.BaseSync
{
    [NeedLogin]
    public class WmsPtypeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["WmsPtypeDataSource"] = new WmsPtypeDataSource(PageParams);
        }

        [WebMethod]
        public IHashObject saveSyncData(string typeids)
        {
            // Title and errorinfo start empty and are replaced only when addPtypeInfo returns an
            // object, so the caller always gets both keys.
            IHashObject returnvalue = new HashObject();
            returnvalue["title"] = "";
            returnvalue["errorinfo"] = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject returnvale = WmsTransfer.BaseSync.WmsSyncDealInfo.addPtypeInfo(dbHelper, typeids);
                if (returnvale != null)
                {
                    returnvalue["title"] = returnvale["title"];
                    returnvalue["errorinfo"] = returnvale["errorinfo"];
                }
            }
            return returnvalue;
        }

        [WebMethod]
        public void delSyncData(string typeids)
        {
            //处理点击删除
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                WmsTransfer.BaseSync.WmsSyncDealInfo.delPtypeSync(dbHelper, typeids);
            }
        }
    }

    [Serializable]
    public class WmsPtypeDataSource : XWDbPagerDataSource
    {
        public WmsPtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            // iswmssync is fixed to 0 and operatorid to the current user, whatever the page sent.
            queryParams["iswmssync"] = "0";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Refreshed from the pager's IsReporting, converted to an integer, before each query;
            // the procedure runs through AppUtilsFunction rather than the helper passed in.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWmsPTypeSync", queryParams);          
            
        }
    }

}
