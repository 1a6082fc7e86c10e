/*
 * Serves a logged-in page with a paged data source that lists rows from the
 * Web_QueryForPOSMultiSelector procedure. The page parameters become the query parameters, with
 * the current user's ID added as operatorid before the procedure runs.
 */
using System;
using System.Data;
using Carpa.Logging;

using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data.SqlClient;

namespace CarpaServer.Common
{
    [NeedLogin]
    public class POSMultiSelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["POSMultiSelectorDataSource"] = new POSMultiSelectorDataSource(PageParams);
            Context["sysCount"] = 5;
        }
    }
    [Serializable]
    public class POSMultiSelectorDataSource : XWDbPagerDataSource
    {
        public POSMultiSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Runs on a helper created here and disposed when the using block ends, rather
                // than on the helper passed in.
                return db.ExecuteProcedure("Web_QueryForPOSMultiSelector", queryParams);
            }
        }

    }
}
