/*
 * Runs the stored procedure Web_QueryAc_Assist_CheckItemsDetail for a pager, passing the caller's
 * page parameters together with the current user's ID.
 */
using System;
using System.Web;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class CustomDetailsDataSource : XWDbPagerDataSource
    {
        public CustomDetailsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This is set on every query, so any operatorid the caller supplied is replaced by the
            // logged-in user's ID.
            queryParams["operatorid"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryAc_Assist_CheckItemsDetail", queryParams);
        }
    }
}
