/*
 * Pages operation log records by handing the caller's parameters to LogDataSourceHelper along with
 * the supplied dbHelper.
 */
using System.Collections.Generic;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    using System;

    using Carpa.Web.Script;

    [Serializable]
    public class LogDataSource : XWDbPagerDataSource
    {
        public LogDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            ((IDictionary<string, object>)queryParams)["filterbill"] = "";
            ((IDictionary<string, object>)queryParams)["eventname"] = "";
            ((IDictionary<string, object>)queryParams)["operation"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var helper = new LogDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
