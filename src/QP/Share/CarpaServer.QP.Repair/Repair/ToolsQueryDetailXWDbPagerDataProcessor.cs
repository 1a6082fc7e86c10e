/*
 * Paged data processor for the repair tools query, whose DoAfterJoin override has an empty body,
 * so nothing is done to the joined table at that step.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Data.Query;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 汽车维修工具查询表数据处理
    /// </summary>
    [Serializable]
    public class ToolsQueryDetailXWDbPagerDataProcessor : Carpa.XiWa.Script.XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
        {
        }
    }
}
