/*
 * Adds no behaviour to XWDbPagerDataProcessor: DoAfterJoin is overridden with an empty body, so
 * the post-join step does nothing.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using System.Data.Common;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApAuditAccountTreeXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
        {
        }
    }
}
