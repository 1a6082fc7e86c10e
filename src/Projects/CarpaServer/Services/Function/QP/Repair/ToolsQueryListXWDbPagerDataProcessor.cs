/*
 * Pager data processor whose DoAfterJoin override is empty, so nothing is done to the table after
 * the join.
 */
using System;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class ToolsQueryListXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
        {
        }
    }
}
