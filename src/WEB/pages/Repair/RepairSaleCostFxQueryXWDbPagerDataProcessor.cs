/*
 * Overrides DoAfterJoin with an empty body. The pager's post-join step therefore does nothing, and
 * the base version is not run.
 */
using System;
using System.Data;

using Carpa.Web.Configuration;
using Carpa.Web.Security;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairSaleCostFxQueryXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
