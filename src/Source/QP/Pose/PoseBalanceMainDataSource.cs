/*
 * Lists stall stock-count records for a date range. The constructor fills in default filters: the
 * month's processing date as the start, the current date as the end, the user's store ID, an empty
 * name and the user ID. DoQuery then passes the whole parameter set to the Gp_PosBalanceListInfo
 * procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Pose
{
    /// <summary>
    /// 档口盘点主表
    /// </summary>
    [Serializable]
    public class PoseBalanceMainDataSource : XWDbPagerDataSource
    {

        public PoseBalanceMainDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("startdate", SysData.MonthProcDate);
            queryParams.CheckSetValue("enddate", SysData.CruDate);
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams.CheckSetValue("posname", "");
            queryParams.CheckSetValue("OperatorId", UserInfo.UserID);
            ((IDictionary<string, object>)queryParams)["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_PosBalanceListInfo", queryParams);
        }
    }
}
