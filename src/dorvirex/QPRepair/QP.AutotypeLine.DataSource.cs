/*
 * Pages the rows of the QP_QueryRepairAutoTypeLine stored procedure, passing the caller's page
 * parameters with the current user's ID added under the lower-case key operatorid.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairAutoTypeLineDataSource : XWDbPagerDataSource
    {

        public RepairAutoTypeLineDataSource(IHashObject pageParams)
                : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_QueryRepairAutoTypeLine", queryParams);
        }
    }
}
