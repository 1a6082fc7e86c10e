/*
 * Paged data processor for asset check lists that overrides the after-join step with an empty
 * body.
 */
using System;
using System.Data;
using Carpa.XiWa;
using Carpa.Web.Script;
using Carpa.Web.Script.BLL;

namespace CarpaServer.Base
{
    [Serializable]
    public class AssetsCheckListXWDbPagerDataProcessor : Carpa.XiWa.Script.XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
