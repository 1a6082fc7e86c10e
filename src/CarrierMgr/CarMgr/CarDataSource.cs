/*
 * Pager data source for car information: the page parameters become the query parameters, with the
 * filter normalized, and every query runs the Web_GetCarInfo stored procedure with them.
 */
namespace CarpaServer.CarMgr
{
    using System;
    using System.Data;
    using Carpa.Data;
    using Carpa.Data.SqlClient;
    using Carpa.Web;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using CarpaServer.Common;

    [Serializable]
    public class CarDataSource : XWDbPagerDataSource
    {
        public CarDataSource(IHashObject pageParams)
		: base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

			// A null or empty filter is stored as an empty string before any query runs.
			if (String.IsNullOrEmpty(queryParams.GetValue<string>("filter")))
				queryParams["filter"] = "";
			else
				queryParams["filter"] = pageParams["filter"];
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetCarInfo", this.queryParams);
        }
    }
}
