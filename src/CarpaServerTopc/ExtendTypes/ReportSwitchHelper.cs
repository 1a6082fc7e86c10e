/*
 * Reads the ReportSwitch app setting to decide whether a report is switched on, and runs a
 * report's stored procedure on the data-operate server connection instead of the account set. One
 * overload returns only the result table; the other also hands back the procedure's output
 * parameters.
 */
using System.Configuration;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Help
{
    /// <summary>
    /// 报表的“新接口”开关：开了的报表改在数据操作服务器上执行其存储过程；没开或出错时，调用者仍在账套上执行
    /// </summary>
    public static class ReportSwitchHelper
    {
        /// <summary>该报表是否启用新接口：配置 appSettings["ReportSwitch"] 中以逗号列出的报表编号</summary>
        public static bool Switch(string reportCode)
        {
            // When the setting is missing, an empty string is passed instead of null.
            return AppUtils.ListContains(ConfigurationManager.AppSettings["ReportSwitch"] ?? string.Empty, reportCode);
        }

        /// <summary>在数据操作服务器上执行该报表的存储过程（第四个参数的含义文件中没有留下，这里不用）</summary>
        public static DataTable Exec(string reportCode, string procedureName, IHashObject queryParams, bool flag)
        {
            // The reportCode and flag arguments are not used, and each call opens its own
            // DbHelper, which is disposed once the table is returned.
            using (DbHelper dbHelper = new DbHelper(UserInfo.DataOperateServerConnectionString))
            {
                return dbHelper.ExecuteProcedure(procedureName, queryParams);
            }
        }

        /// <summary>同上，并取出存储过程的输出参数</summary>
        public static DataTable Exec(string reportCode, string procedureName, out IHashObject outputs, IHashObject queryParams, bool flag)
        {
            using (DbHelper dbHelper = new DbHelper(UserInfo.DataOperateServerConnectionString))
            {
                return dbHelper.ExecuteProcedureAndOutputParameter(procedureName, out outputs, queryParams);
            }
        }
    }
}
