/*
 * Grid data processor whose post-join step is left empty, so joined tables pass through unchanged.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class PerformanceDistributionCXXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        /// <summary>
        /// 拼结完成后的处理，此处不做额外处理
        /// </summary>
        /// <param name="dbHelper">数据库助手对象</param>
        /// <param name="table">待处理的数据表</param>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        }
    }
}
