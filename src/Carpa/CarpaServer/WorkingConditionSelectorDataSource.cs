/*
 * Pages asset working conditions by passing the whole page parameter object to the stored
 * procedure Web_QueryAssetWorkingCondition.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Printer;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class WorkingConditionSelector : XWDbPagerDataSource
    {
        public WorkingConditionSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The dbHelper argument is not used; the procedure runs through AppUtilsFunction with
            // every entry in queryParams.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryAssetWorkingCondition", queryParams);
        }
    }
}
