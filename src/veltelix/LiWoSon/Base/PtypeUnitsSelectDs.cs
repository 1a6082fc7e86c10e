/*
 * Lists Ptype_Units rows ordered by UserCode. It matches a filter text either against the one
 * column named by filtertype or against both UserCode and FullName.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeUnitsSelectDs : XWDbPagerDataSource
    {
        public PtypeUnitsSelectDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
        }

        #region IPagerQueryDataSource 成员

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = string.Empty;
            // Doubling single quotes keeps the text inside the SQL literal, so O'Neil becomes
            // O''Neil. A missing filter becomes an empty string, which gives the pattern '%%'.
            string filter = (queryParams.GetValue<string>("filter", "") ?? "").Replace("'", "''");
            if (queryParams.ContainsKey("filtertype"))
            {
                // Wrapping the name in brackets and doubling any ] makes the value read as a
                // single column identifier.
                string filterType = "[" + (queryParams.GetValue<string>("filtertype") ?? "").Replace("]", "]]") + "]";
                sql = string.Format("select * from Ptype_Units where {0} like'%{1}%' order by UserCode", filterType, filter);
            }
            else
                sql = string.Format("select * from Ptype_Units where UserCode like'%{0}%' or FullName like '%{0}%' order by UserCode", filter);
            return AppUtilsFunction.ExecuteSQL(sql);
        }

        #endregion
    }
}
