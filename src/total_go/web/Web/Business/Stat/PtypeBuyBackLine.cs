/*
 * Overrides the after-join hook of XWDbPagerDataProcessor with an empty body, so the joined table
 * is left as it is.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa.Xi.DBExt;
using System.Data.SqlClient;

namespace CarpaServer.Stat
{
    [Serializable]
    public class PtypeBuyBackLineXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        }
    }
}
