/*
 * A pager data processor whose after-join hook is overridden to add no work once the join has run.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Web;
using CarpaServer.Sale;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class VirtualStcokItemQueryXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        }
    }
}
