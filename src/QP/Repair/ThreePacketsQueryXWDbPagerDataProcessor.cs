/*
 * A pager data processor whose after-join override has an empty body, so this step leaves the
 * joined table unchanged.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class ThreePacketsQueryXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, DataTable table)
        {

        }
    }
}
