/*
 * Serializable pager data processor whose after-join step is overridden with an empty body, so
 * nothing runs after the join.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApAuditAccountLineXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, System.Data.DataTable table)
        {
        }
    }
}
