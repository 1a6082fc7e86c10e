/*
 * Supplies paged rows from the stored procedure Web_GetUserGroup for the current user. The
 * constructor keeps the caller's parameters and adds the user ID, and DoQuery later runs the
 * procedure with them.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class GroupSource : XWDbPagerDataSource
    {

        public GroupSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any etypeid the caller passed, so the query always uses the logged-in
            // user.
            queryParams["etypeid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetUserGroup", queryParams);
        }
    }
}
