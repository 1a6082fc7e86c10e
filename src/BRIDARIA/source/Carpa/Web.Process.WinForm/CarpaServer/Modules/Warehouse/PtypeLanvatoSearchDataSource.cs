/*
 * Pages a tree-grid search by handing the page's parameters to the stored procedure
 * Web_SearchPtypeLanvato. The constructor normalizes the filter and derives the tree display
 * flags, and each query adds the current user's ID.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using CarpaServer.Controls;
using CarpaServer.Common.Model;
using Newtonsoft.Json.Linq;
using Enyim.Caching.Memcached;
using Enyim.Caching;
using CarpaServer.Common.Modules;

namespace CarpaServer.Common
{
    [Serializable]
    public class PtypeLanvatoSearchDataSource : TreeGridDbPagerDataSource
    {
        [NonSerialized]
        private IHashObject data;

        public PtypeLanvatoSearchDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // A missing filter is stored as an empty string, so later reads and the procedure
            // always receive a string.
            queryParams["filter"] = queryParams.GetValue<string>("filter", "");
            // An empty filter sets isShowExpandTree and isCollapse to true; any filter text, such
            // as "abc", sets both to false.
            queryParams["isShowExpandTree"] = String.IsNullOrEmpty(queryParams.GetValue<string>("filter", ""));
            queryParams["isCollapse"] = String.IsNullOrEmpty(queryParams.GetValue<string>("filter", ""));
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Written on every query, overwriting any value the page supplied.
            queryParams["chvOperatorID"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_SearchPtypeLanvato", queryParams);
        }
    }
}
