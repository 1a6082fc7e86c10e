/*
 * Lists AutoType rows ordered by FullName for a paged selector, and narrows them with a substring
 * match on FullName when the page sends a non-empty FilterStr.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class MultAutoTypeSelectorPagerSource : XWDbPagerDataSource
    {
        public MultAutoTypeSelectorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        #region DoQuery
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = "SELECT * FROM AutoType";

            string keyword = this.queryParams.GetValue<string>("FilterStr", string.Empty);

            // Doubles quotes and wraps LIKE wildcards in brackets so the keyword matches
            // literally, with "[" handled first so added brackets are not escaped again; for
            // example a_b%' becomes a[_]b[%]'' in the pattern.
            string escaped = keyword == null ? string.Empty : keyword
                .Replace("'", "''")
                .Replace("[", "[[]")
                .Replace("%", "[%]")
                .Replace("_", "[_]");

            string where = keyword == string.Empty ?
                string.Empty : string.Format(" WHERE FullName LIKE '%{0}%'", escaped);

            System.Data.DataTable dt = dbHelper.ExecuteSQL(string.Format("{0}{1} ORDER BY FullName", sql, where));
            return dt;
        } 
        #endregion
    }
}
