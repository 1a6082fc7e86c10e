/*
 * A pager data processor whose after-join override has an empty body, so joined tables pass
 * through this step untouched.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stat
{
    [Serializable]
    public class SelectBuyOrSaleXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, DataTable table)
        {

        }
    }
}
