/*
 * Returns the table it is given without changes, so the page gets the procedure's rows exactly as
 * they came.
 */
using System.Data;

namespace CarpaServer
{
    /// <summary>
    /// 往来单位页面的数据处理
    /// </summary>
    public static class BtypePageHelper
    {
        /// <summary>
        /// 整理数据：文件中没有留下整理的规则，行按存储过程所给的原样交给页面
        /// </summary>
        public static DataTable FormatData(DataTable table)
        {
            return table;
        }
    }
}
