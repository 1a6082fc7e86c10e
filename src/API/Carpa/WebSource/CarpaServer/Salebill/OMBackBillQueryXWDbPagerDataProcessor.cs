/*
 * Declares a serializable pager data processor whose DoAfterJoin step leaves the table unchanged.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    [Serializable]
    public class OMBackBillQueryXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
        {
        }
    }
}
