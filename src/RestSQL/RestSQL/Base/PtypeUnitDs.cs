/*
 * Paged data source that keeps the caller's page parameters and, when queried, returns every row
 * of Ptype_Units ordered by UserCode.
 */
using System;
using System.Linq;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeUnitDs : XWDbPagerDataSource
    {
        public PtypeUnitDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteSQL("select * from Ptype_Units order by UserCode");
            return dt;
        }
    }
}
