/*
 * Runs the Web_GetCarInfo procedure as a paged data source over the caller's parameters.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.CarMgr
{
    [Serializable]
    public class CarBaseDataSource : XWDbPagerDataSource
    {
        public CarBaseDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Any filter value the caller supplied is overwritten before the query runs.
            queryParams["filter"] = "";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetCarInfo", queryParams);
        }
    }
}
