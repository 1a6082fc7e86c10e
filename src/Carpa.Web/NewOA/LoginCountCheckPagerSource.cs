/*
 * Pages login-count check results by passing the page parameters to
 * LoginCountCheckDataSourceHelper over the pager's DbHelper. GetResultTable is public and returns
 * the helper's table unchanged.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Common;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class LoginCountCheckPagerSource : XWDbPagerDataSource
    {
        public LoginCountCheckPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            LoginCountCheckDataSourceHelper helper = new LoginCountCheckDataSourceHelper(dbHelper);
            return GetResultTable(helper.DoQuery(queryParams));
        }

        public DataTable GetResultTable(DataTable dt)
        {
            return dt;
        }
    }
}
