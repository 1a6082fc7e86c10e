/*
 * Pages car-use records from the Web_QueryCarUse procedure using the caller's parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.CarMgr {
    [Serializable]
    public class CarUseDataSource : XWDbPagerDataSource {
        public CarUseDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString) {
            queryParams = pageParams;
            // Set after taking the caller's object, so any OperatorId sent in is replaced.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper) {
           return AppUtilsFunction.ExecuteProcedure("Web_QueryCarUse", queryParams);
        }
    }
}
