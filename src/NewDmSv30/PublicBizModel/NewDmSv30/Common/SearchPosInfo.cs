/*
 * Paging data source for picking a POS record, listing its id as typeid along with code and name,
 * sorted by code then name and optionally narrowed by a text filter.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data.SqlClient;

namespace CarpaServer.Common
{
    [Serializable]
    public class SearchPosInfoDataSource : XWDbPagerDataSource
    {
        public SearchPosInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            var filter = queryParams.GetValue<string>("filter");
            var sql = @" select posid as typeid,usercode,fullname from posinfo ";
            if (!string.IsNullOrEmpty(filter))
            {
                // Wrapping the filter in % matches it anywhere in usercode, fullname or pycode; an
                // empty filter lists every row.
                dbHelper.AddParameter("@filter", "%" + filter + "%");
                sql += @" where usercode like @filter or fullname like @filter or pycode like @filter ";
            }
            sql += " order by usercode,fullname ";
            return dbHelper.ExecuteSQL(sql);
        }
    }
}
