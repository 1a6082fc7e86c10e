/*
 * Paged data source that forces fixed filter and flag values plus the current user's ID into its
 * parameters, then runs Web_GetOperator with them.
 */
using System;
using System.Data;
using Carpa.Json;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using Carpa.Web;

namespace CarpaServer.Base
{
    [Serializable]
    public class UserSource : XWDbPagerDataSource
    {
        public UserSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept by reference, so the three writes below also
            // change it for the caller.
            this.queryParams = pageParams;
            this.queryParams["filter"] = "";
            this.queryParams["flag"] = "1";
            // The user ID is captured when the source is constructed.
            this.queryParams["operatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetOperator", this.queryParams);
        }
    }
}
