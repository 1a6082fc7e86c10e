/*
 * Lists point-of-sale entries with their joined stock record for a paged grid. Rows are limited to
 * a comma-separated stypeid list and can be narrowed by a search text. DoQuery reads both values
 * from the page parameters that the constructor keeps.
 */
using System;
using System.Linq;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class SearchPosConfigInfoDataSource : XWDbPagerDataSource
    {
        public SearchPosConfigInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string filter = queryParams.GetValue<string>("filter");
            string stypeid = queryParams.GetValue<string>("stypeid");

            // A null stypeid is sent as an empty string. The SQL splits the value on commas, so
            // "a,b" matches rows whose stypeid is a or b.
            dbHelper.AddParameter("@stypeid", stypeid ?? "");
            string sql = " select posid,A.ktypeid,A.usercode,A.fullname,B.usercode as 'kusercode', B.FullName AS 'kfullname' from posinfo A INNER JOIN STOCK B ON A.ktypeid=B.typeId where A.stypeid in (select * from dbo.f_split(@stypeid,','))";

            if (!string.IsNullOrEmpty(filter))
            {
                dbHelper.AddParameter("@filter", filter);
                // The text matches as a substring of the code, name or pycode in either table.
                sql += " and (A.usercode like '%'+@filter+'%' or A.fullname like '%'+@filter+'%' or A.pycode like '%'+@filter+'%' or B.usercode like '%'+@filter+'%' or B.fullname like '%'+@filter+'%' or B.pycode like '%'+@filter+'%') ";
            }
            sql += " order by A.usercode,A.fullname ";

            return dbHelper.ExecuteSQL(sql);
        }
    }

}
