/*
 * Serves a paged list of rows from the Ptype_Units table, filtered by text taken from the page
 * parameters. The constructor stores those parameters. DoQuery builds the SQL from them, escaping
 * the inserted values with the two helpers, and runs it through AppUtilsFunction.ExecuteSQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections;
using System.Web;
using System.Data;

using Carpa.Web.Script;

using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeUnitSelectDs : XWDbPagerDataSource
    {
        public PtypeUnitSelectDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = string.Empty;
            // When a "filtertype" key is present, its value names the single column to search;
            // otherwise both UserCode and FullName are matched.
            if (((IDictionary<string, object>)queryParams).ContainsKey("filtertype"))
            {
                sql = string.Format("select * from Ptype_Units where {0} like'%{1}%' order by UserCode", QuoteColumn(queryParams.GetValue<string>("filtertype")), EscapeLiteral(queryParams.GetValue<string>("filter", "")));
            }
            else
            {
                sql = string.Format("select * from Ptype_Units where UserCode like'%{0}%' or FullName like '%{0}%' order by UserCode", EscapeLiteral(queryParams.GetValue<string>("filter", "")));
            }

            System.Data.DataTable dt = AppUtilsFunction.ExecuteSQL(sql);
            return dt;
        }

        private static string EscapeLiteral(string value)
        {
            // Doubling each quote keeps the filter inside the literal, so O'Brien becomes
            // O''Brien; null becomes empty, and like '%%' then matches every non-null value.
            return (value ?? string.Empty).Replace("'", "''");
        }

        private static string QuoteColumn(string name)
        {
            // Brackets make the value a column identifier, and each closing bracket is doubled, so
            // a]b becomes [a]]b].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
