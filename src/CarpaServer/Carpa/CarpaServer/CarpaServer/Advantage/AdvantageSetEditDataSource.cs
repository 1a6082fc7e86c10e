/*
 * Serves paged rows by handing the caller's page parameters, unchanged, to an
 * AdvantageSetEditDataSourceHelper built on the DbHelper that DoQuery receives.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.Utils.Common;
using System.Web.SessionState;
using Carpa.XiWa.Script;
using Carpa.Web.Framework;
using CarpaServer.Basic;
using Carpa.Utils.Compute;

namespace CarpaServer.Advantage
{
    [Serializable]
    public class AdvantageSetEditDataSource : XWDbPagerDataSource
    {
        public AdvantageSetEditDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is created on every query, so no helper state carries over from one
            // query to the next.
            AdvantageSetEditDataSourceHelper _helper = new AdvantageSetEditDataSourceHelper(dbHelper);
            return _helper.DoQuery(queryParams);
        }
    }
}
