/*
 * Pager data processor that overrides the after-join hook with an empty body, so nothing extra
 * runs there.
 */
using System;
using Carpa.Web.Script;

using System.Data;

using Carpa.XiWa.Script;
using Carpa.XiWa.Common;

namespace CarpaServer.Vch
{
    [Serializable]
    public class BillStatReortDetailXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        ///连接后的操作
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        }
    }
}
