/*
 * Two pager data sources on the user's connection string. Each keeps the caller's page parameters
 * in queryParams from its constructor, and when DoQuery runs it passes them to its own helper,
 * whose DataTable it returns as is.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RMListDataSource : XWDbPagerDataSource
    {
        public RMListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built around the supplied DbHelper on every query, so no helper
            // state carries over between queries.
            RMListDataSourceHelper RepairComb = new RMListDataSourceHelper(dbHelper);
            return RepairComb.DoQuery(queryParams);
        }
    }

    [Serializable]
    public class RepairCombQueryListDataSource : XWDbPagerDataSource
    {
        public RepairCombQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            RepairCombQueryListDataSourceHelper RepairComb = new RepairCombQueryListDataSourceHelper(dbHelper);
            return RepairComb.DoQuery(queryParams);
        }
    }
}
