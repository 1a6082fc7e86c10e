/*
 * Handles WMS sync marking for account items. The page gets a paged data source that lists items
 * through Web_QueryWmsATypeSync with iswmssync set to "0". Two web methods each take a
 * comma-separated id list: saveSyncData reads the matching ac_items rows ordered by usercode, and
 * delSyncData sets iswmssync to 0 on rows whose nid is in the list. Both build their IN lists with
 * BuildInParameters on the same DbHelper that then runs the statement.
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
    public class WmsAcItemsService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["WmsAtypeDataSource"] = new WmsAtypeDataSource(PageParams);
        }

        [WebMethod]
        public IHashObject saveSyncData(string typeids)
        {
            IHashObject retInfo = new HashObject();
            retInfo["title"] = "";
            retInfo["errorinfo"] = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObjectList itemInfoList = new HashObjectList();
                DataTable dtItemInfo = dbHelper.ExecuteSQL(string.Format(@"select p.*
                                                            from    ac_items p
                                                            where  p.typeid in ({0})
                                                            order by p.usercode", BuildInParameters(dbHelper, typeids)));
                foreach (DataRow dr in dtItemInfo.Rows)
                {
                    IHashObject itemInfo = new HashObject();
                    itemInfo["fullname"] = dr["usercode"].ToString();//ERP商品代码
                    itemInfo["usercode"] = dr["fullname"].ToString();//ERP商品名称
                    itemInfoList.Add(itemInfo);
                }
            }
            return retInfo;
            
        }

        [WebMethod]
        public void delSyncData(string typeids)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@typeids", typeids);
                int count = dbHelper.ExecuteNonQuerySQL(string.Format(@"update ac_items set iswmssync = 0 where nid in ({0})", BuildInParameters(dbHelper, typeids)));
            }
        }

        private static string BuildInParameters(DbHelper dbHelper, string ids)
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string id in ids.Split(','))
                {
                    // Names are numbered from the list count, so they are unique within one call.
                    // The parameters must be added to the same helper that later executes the SQL.
                    string name = "@inid" + names.Count;
                    dbHelper.AddParameter(name, id.Trim().Trim('\''));
                    names.Add(name);
                }
            }
            return string.Join(",", names.ToArray());
        }
    }

    [System.Serializable]
    public class WmsAtypeDataSource : XWDbPagerDataSource
    {
        public WmsAtypeDataSource(IHashObject pageParams)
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
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWmsATypeSync", queryParams);
        }
    }

}
