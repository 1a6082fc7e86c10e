/*
 * Pager data processor for loaded-goods KPI lines whose after-join step is empty, so the joined
 * table passes on unchanged.
 */
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Logistics
{
    [Serializable]
    public class loadedGoodsKPI_LineXWDbPagerDataProcessor : Carpa.XiWa.Script.XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        }
    }
}
