/*
 * Paged data source that runs the stored procedure Qp_QueryRepairAutoInfoLine with the page's
 * parameters, after stamping them with the current user's ID.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Base
{
    /// <summary>
    /// 车辆查询页面数据源
    /// </summary>
    [Serializable]
    public class RepairAutoInfoLineDataSource : XWDbPagerDataSource
    {
        public RepairAutoInfoLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // queryParams is the same object as pageParams, so this overwrites any operatorid the
            // page sent.
            this.queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairAutoInfoLine", queryParams);
        }
    }
}
