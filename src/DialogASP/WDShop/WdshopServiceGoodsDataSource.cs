/*
 * A paged data source listing non-deleted leaf service goods from ptype, filtered by an optional
 * search text read from the page parameters under the query key.
 */
using System;
using System.Linq;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.WdShop
{
    [Serializable]
    public class WdshopServiceGoodsDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public WdshopServiceGoodsDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing query key falls back to the empty string, which selects the unfiltered
            // branch.
            string key = queryParams.GetValue<string>("query", string.Empty);
            string sql = string.Empty;
            if (!string.IsNullOrEmpty(key))
            {
                // Surrounding percent signs make LIKE match anywhere in the text, e.g. tea becomes
                // %tea%, matching a code or full name that contains tea.
                key = "%" + key + "%";
                // The search text is bound as a parameter instead of being concatenated into the
                // SQL.
                dbHelper.AddParameter("@Query", key);
                sql =
@"select typeId,UserCode,FullName from ptype where sonnum = 0 and IsService = 1 and deleted = 0 and
                (UserCode LIKE @Query OR FullName LIKE @Query)";
            }
            else
            {
                sql =
@"select typeId,UserCode,FullName from ptype where sonnum = 0 and IsService = 1 and deleted = 0";
            }
            DataTable dt = dbHelper.ExecuteSQL(sql);
            return dt;
        }
    }
}
