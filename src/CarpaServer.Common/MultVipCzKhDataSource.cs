/*
 * Pages VIP card rows joined to their card type name. One filter text is matched against card
 * code, name and pycode, and the rows can be limited to isCz = 1.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class MultVipCzKhDataSource : XWDbPagerDataSource
    {
        public MultVipCzKhDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A single @filter parameter serves all three LIKE tests, and
            // AppUtils.GetDoubleLikeStr builds its pattern.
            dbHelper.AddParameter("@filter", AppUtils.GetDoubleLikeStr(queryParams["filter"]));
            string isCz = queryParams.GetValue<string>("isCz", "0");
            // Any isCz value other than "1", including the default "0", adds no condition.
            string strisCz = isCz == "1" ? " and isCz = 1 " : "";
            return dbHelper.ExecuteSQL(string.Format(@" SELECT s.vipcardid ,s.vipcardcode,s.bname,n.typename 
                                          FROM nVipCardSign s
                                          INNER JOIN nVipCardSet n ON s.vipcardtypeid = n.vipcardtypeid
                                          WHERE (s.vipcardcode like @filter or s.bname like @filter or s.pycode like @filter) {0} 
ORDER BY s.vipcardcode", strisCz));
        }
    }
}
