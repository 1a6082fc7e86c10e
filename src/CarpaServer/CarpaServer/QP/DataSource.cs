/*
 * Pages work-group rows from the user's database by handing the stored query parameters to
 * WorkGroupDataSourceHelper on each query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Vch
{
    [Serializable]
    public class WorkGroupDataSource : XWDbPagerDataSource
    {
        public WorkGroupDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Keeps a reference to the caller's parameter object, so later changes to pageParams
            // reach the query.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            WorkGroupDataSourceHelper helper = new WorkGroupDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
