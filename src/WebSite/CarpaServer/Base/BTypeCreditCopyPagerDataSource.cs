/*
 * Lists typeid values, renamed stypeid, from F_GetManSType for the current user where sonnum is 0,
 * matching partial usercode and fullname, ordered by usercode. The constructor fills missing
 * filters with empty strings, which DoQuery then embeds as LIKE '%value%' patterns.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using System.Linq;
using Carpa.XiWa.Script;

namespace CarpaServer.Base {
    [Serializable]
    public class BTypeCreditCopyPagerDataSource : XWDbPagerDataSource {
        public BTypeCreditCopyPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString) {
            queryParams = qeryParams;
            // An empty filter yields LIKE '%%', which matches every non-null value.
            queryParams["usercode"] = queryParams.GetValue<string>("usercode", "");
            queryParams["fullname"] = queryParams.GetValue<string>("fullname", "");
            queryParams["stypeid"] = queryParams.GetValue<string>("stypeid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper) {

            // Quotes are doubled before embedding, so a'b becomes a''b inside the literal.
            string strSql = "select typeid as stypeid from F_GetManSType('" + UserInfo.UserID + "') where usercode like '%" + Convert.ToString(queryParams["usercode"]).Replace("'", "''") + "%' and fullname like '%" + Convert.ToString(queryParams["fullname"]).Replace("'", "''") + "%' and sonnum=0 ";
            if (queryParams.GetValue<string>("stypeid", "") != "") {
                strSql += " and typeid<>'" + (queryParams.GetValue<string>("stypeid") ?? "").Replace("'", "''") + "'";
            }
            strSql += " order by usercode";
        
            return AppUtilsFunction.ExecuteSQL(strSql);
        }
    }
}
