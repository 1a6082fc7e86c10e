/*
 * Paged data source that keeps the caller's page parameters and, when queried, passes them
 * unchanged to SelectAdvantageDataSourceHelper built on the supplied DbHelper, returning its
 * table.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Advantage
{
    [System.Serializable]
    public class SelectAdvantageDataSource : XWDbPagerDataSource
    {
        public SelectAdvantageDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            SelectAdvantageDataSourceHelper helper = new SelectAdvantageDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
