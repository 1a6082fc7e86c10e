/*
 * Pages through rows from the Gp_GetDiyDisplayInfo stored procedure, sending the caller's page
 * parameters plus an ifstype flag.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Service
{  

  
    /// <summary>
    /// 获取DataSource各业务自定义对应数据列的数据源
    /// </summary>
    [Serializable]
    public class DiyDisplayColumnSelecterSource : XWDbPagerDataSource
    {
        public DiyDisplayColumnSelecterSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Stored as 1 or 0, and written into the caller's pageParams object itself, because
            // queryParams refers to that same object.
            queryParams["ifstype"] = SysData.IfSType ? 1 : 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_GetDiyDisplayInfo", queryParams);
        }
    }
}
