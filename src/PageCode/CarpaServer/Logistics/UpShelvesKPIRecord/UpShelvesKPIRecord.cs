/*
 * Subclasses the paged data processor and overrides its after-join hook with an empty body, so
 * joined tables pass through unchanged.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.WebPageScript;

namespace CarpaServer.Logistics
{
    [Serializable]
    public class UpShelvesKPI_BillXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
