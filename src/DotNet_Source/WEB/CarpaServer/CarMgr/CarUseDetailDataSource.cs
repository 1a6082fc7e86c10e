/*
 * Runs the Web_QueryCarUseDetail procedure as a paged data source, copying the caller's date, car
 * and stype values into the parameter names the procedure reads and adding the current user's id.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.CarMgr
{
    [Serializable]
    public class CarUseDetailDataSource : XWDbPagerDataSource
    {
        public CarUseDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["usestartdate"] = pageParams["startdate"];
            queryParams["useenddate"] = pageParams["enddate"];
            // The car id is passed under the name ratypeid.
            queryParams["ratypeid"] = pageParams["carid"];
            queryParams["stypeid"] = pageParams["stypeid"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryCarUseDetail", queryParams);
        }
    }
}
