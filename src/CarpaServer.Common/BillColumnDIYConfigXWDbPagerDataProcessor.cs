/*
 * Pager data processor that overrides the post-join step with an empty body, so nothing is done to
 * the table at that point.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using Carpa.Web;
using System.Web;

namespace CarpaServer.Common
{
    [Serializable]
    public class BillColumnDIYConfigXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
