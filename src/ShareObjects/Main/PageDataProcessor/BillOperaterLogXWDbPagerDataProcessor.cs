/*
 * Overrides the base pager processor's after-join step with an empty body, so nothing runs after
 * the join.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;

namespace CarpaServer.Stat
{
    [Serializable]
    public class BillOperaterLogXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper,DataTable table)
        {
        }
    }
}
