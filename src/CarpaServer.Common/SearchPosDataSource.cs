/*
 * Pages active POS records (state=1) together with their stock code and name. The rows can be
 * limited to one stypeid and to a keyword matched across six code, name and pycode columns, and
 * they are ordered by POS code, then by name.
 */
using System;
using System.Linq;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable()]
    public class SearchPosDataSource : XWDbPagerDataSource {

        public SearchPosDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            String keyWord = queryParams.GetValue<String>("filter");
            string stypeid = queryParams.GetValue<string>("stypeid");
            string sql = string.Format(" select posid,A.ktypeid,A.usercode,A.fullname,B.usercode as 'kusercode', B.FullName AS 'kfullname',B.kid from posinfo A INNER JOIN STOCK B ON A.ktypeid=B.typeId where 1=1 and A.state=1");
            // When stypeid is given, the base SQL is replaced by a query filtered on A.stypeid.
            // That query also leaves out B.kid, so the result columns differ between the two
            // cases.
            if (!string.IsNullOrEmpty(stypeid))
            {
                dbHelper.AddParameter("@stypeid", stypeid);
                sql = " select posid,A.ktypeid,A.usercode,A.fullname,B.usercode as 'kusercode', B.FullName AS 'kfullname' from posinfo A INNER JOIN STOCK B ON A.ktypeid=B.typeId where A.stypeid=@stypeid and A.state=1";
            }
            if (!String.IsNullOrEmpty(keyWord))
            {
                // The keyword is wrapped in % on both ends, so 12 becomes %12% and matches
                // anywhere in each column. The clause starts with "and" because both base queries
                // already have a WHERE.
                dbHelper.AddParameter("@keyWord", "%" + keyWord + "%");
                sql += "  and (A.usercode like @keyWord or A.fullname like @keyWord or A.pycode like @keyWord or B.usercode like @keyWord or B.fullname like @keyWord or B.pycode like @keyWord) ";
            }
            sql += " order by A.usercode,A.fullname ";
            return dbHelper.ExecuteSQL(sql);
        }

    }       
}
