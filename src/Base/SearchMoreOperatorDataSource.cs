/*
 * Builds a paged data source that lists operators by running a stored procedure. The constructor
 * keeps the caller's parameters, fixes ugid, normalizes doLeftSql and filter, and stamps the
 * current user's ID before any query runs.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.Web.Utils;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class SearchMoreOperatorDataSource : XWDbPagerDataSource
    {
        public SearchMoreOperatorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["ugid"] = "-2";
            
            // A null or empty value becomes an empty string, so the procedure always receives this
            // key, and filter below, as text.
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("doLeftSql")))
                queryParams["doLeftSql"] = "";
            else queryParams["doLeftSql"] = pageParams["doLeftSql"];

            if (string.IsNullOrEmpty(queryParams.GetValue<string>("filter")))
                queryParams["filter"] = "";
            else queryParams["filter"] = pageParams["filter"];

            // This is set last, so any operatorId the caller supplied is replaced by the logged-in
            // user's ID.
            queryParams["operatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetOperator", queryParams);
        }
    }
}
