/*
 * Paged data source for allot apply bills that builds its query parameters from page parameters,
 * the current date and the current user, then runs a stored procedure with them on the user's
 * connection.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class LoadAllotApplyBillDataSource:XWDbPagerDataSource
    {
        public LoadAllotApplyBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Both date bounds take the current date, and pageParams cannot override them.
            queryParams["startdate"] = AppUtils.GetCruDate();
            queryParams["enddate"] = AppUtils.GetCruDate();
            // Missing text parameters default to an empty string rather than null.
            queryParams["applyetypeid"] = pageParams.GetValue<String>("applyetypeid", string.Empty);
            queryParams["stypeid"] = pageParams.GetValue<String>("stypeid", string.Empty);
            queryParams["dtypeid"] = pageParams.GetValue<String>("dtypeid", string.Empty);
            queryParams["ktypeid"] = pageParams.GetValue<String>("ktypeid", string.Empty);
            queryParams["ktypeidin"] = pageParams.GetValue<String>("ktypeidin", string.Empty);
            queryParams["billcode"] = pageParams.GetValue<String>("billcode", string.Empty);
            queryParams["billstate"] = pageParams.GetValue<String>("billstate", string.Empty);
            queryParams["comment"] = pageParams.GetValue<String>("comment", string.Empty);
            // The operator comes from the logged-in user, not from pageParams.
            queryParams["operator"] = UserInfo.UserID;
            // Stored as 1 or 0, so a missing flag counts as false and gives 0.
            queryParams["isauditbill"] = pageParams.GetValue<bool>("isauditbill", false) ? 1 : 0;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_LoadAllotApplyBillIndex", queryParams);
        }
    }
}
