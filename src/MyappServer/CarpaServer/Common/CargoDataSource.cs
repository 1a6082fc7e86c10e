/*
 * Pages rows from the stored procedure Web_CargoSelect, passing the caller's page parameters with
 * the current user's ID and costing setting added.
 */
using System;
using System.Data;
using Carpa.Formula;
using Carpa.Validation;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Formula;
using Carpa;

namespace CarpaServer.Common
{
    [Serializable]
    public class CargoDataSource : XWDbPagerDataSource
    {
        public CargoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            // Both values are read once, when the object is built, and overwrite same-named keys
            // the caller supplied; later queries reuse them unchanged.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["Costing"] = SysData.Costing;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_CargoSelect", queryParams);
        }
    }
}
