/*
 * Pager data processor whose after-join hook does nothing, so joined rows are returned exactly as
 * they come.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stat
{
    [Serializable]
    public class PtypeBuyBackListXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
