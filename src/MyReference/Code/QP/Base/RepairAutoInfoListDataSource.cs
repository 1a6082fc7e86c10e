/*
 * Supplies paged rows for the repair auto info list by running the stored procedure
 * Qp_QueryRepairAutoInfoList. The constructor fills in parameter defaults and the operator ID, and
 * DoQuery later reads them.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Script.Dose.Doc;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairAutoInfoListDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 分页数据源构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public RepairAutoInfoListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // 添加操作员参数
            if (!queryParams.ContainsKey("typeid"))
                queryParams.Add("typeid", "00000");
            // This is set on every construction and overwrites any operatorid the caller passed,
            // so the procedure always gets the current user's ID.
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {      
            // The supplied dbHelper goes unused here, because the procedure runs through
            // AppUtilsFunction.
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairAutoInfoList", this.queryParams);
        }
    }
}
