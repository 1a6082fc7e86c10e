/*
 * Subclasses the pager data processor and overrides its after-join step with an empty body, so
 * that step leaves the table unchanged.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Configuration;
using Carpa.Web.Services;
using Carpa.Web.Script;
using Carpa.XiWa.Console;
using Carpa.XiWa.Script;

namespace CarpaServer.Stat
{
    [Serializable]
    public class StatBtypeSellBackBaseXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
