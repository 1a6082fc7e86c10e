/*
 * Backs a grid selector of account items. Initialization puts a paged data source under the
 * SubsiteDataSource context key, and that source hands its parameter object to the
 * Web_AcIniAccountQueryAssistStype procedure. Fixed filters are set once in the constructor, while
 * operatorid and bType are written again on every query.
 */
#region
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Common;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

#endregion

namespace CarpaServer.Common
{
    [NeedLogin]
    public class SearchAcItemsGridSelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["SubsiteDataSource"] = new SearchAcItemsGridSelector(PageParams);
        }
    }

    [System.Serializable]
    public class SearchAcItemsGridSelector : XWDbPagerDataSource
    {
        public SearchAcItemsGridSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These four fixed values overwrite whatever the page sent under the same keys.
            queryParams["typeid"] = "00000";
            queryParams["btypelx"] = "3";
            queryParams["ntype"] = "0";
            queryParams["iniaccountstypeid"] = "";
            
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams["operatorid"] = UserInfo.UserID;//当前单据操作员
            queryParams["bType"] = "I";
            return dbHelper.ExecuteProcedure("Web_AcIniAccountQueryAssistStype", queryParams);
        }
    }
}
