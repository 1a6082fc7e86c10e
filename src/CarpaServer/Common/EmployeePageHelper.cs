/*
 * Passes the personnel-list table through to the page untouched.
 */
using System.Data;

namespace CarpaServer
{
    /// <summary>
    /// 人事档案页面的数据处理
    /// </summary>
    public static class EmployeePageHelper
    {
        /// <summary>
        /// 整理列表数据：文件中没有留下整理的规则，行按存储过程所给的原样交给页面
        /// </summary>
        public static DataTable FormatListData(DataTable table)
        {
            // The caller gets back the very object it passed in, not a copy, so edits to the
            // result also change the input.
            return table;
        }
    }
}
