/*
 * Fills a pager from the Gp_RepairTalkBackQuery stored procedure, passing the caller's parameters
 * with the current user's ID added as OperatorId. No summary columns are set.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 维修跟踪表数据源
    /// </summary>
    [Serializable]
    public class RepairInterviewDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 查询参数
        /// </summary>
        /// <param name="pageParams"></param>
        public RepairInterviewDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The ID is read once, here, so every later query on this instance sends the same
            // user's ID.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        /// <summary>
        /// 查询数据库
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_RepairTalkBackQuery", queryParams);
        }       
    }
}
