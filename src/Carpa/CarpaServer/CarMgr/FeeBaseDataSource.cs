/*
 * Pages fee types from the Web_GetFeeType stored procedure, passing the caller's parameter object
 * as the procedure's parameters.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Base;

namespace CarpaServer.CarMgr
{
    [Serializable]
    public class FeeBaseDataSource : XWDbPagerDataSource
    {
        public FeeBaseDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any filter the caller sent, so fee types always come back unfiltered.
            queryParams["filter"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetFeeType", queryParams);
        }
    }
}
