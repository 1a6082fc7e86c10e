/*
 * Overrides the pager's post-join hook with an empty body, so the joined DataTable is left exactly
 * as it arrives.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa;
using Carpa.XiWa.Script;
using Carpa.XiWa.DataAccess;
using System.Data;

namespace CarpaServer.Stock
{
    [Serializable]
    public class VirtualStockStausDetailXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
