/*
 * Gives the supplier product return statistics detail grid a pager processor that runs the base
 * paging and join behaviour and leaves the joined rows unchanged.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Data;
using Carpa.XiWa;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 供应商商品退货统计表详细数据接口
    /// </summary>
    [Serializable]
    public class BtypeBuyBackListXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        /// <summary>
        /// Adds no columns or values to the joined table.
        /// </summary>
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, DataTable table)
        {

        }

        public BtypeBuyBackListXWDbPagerDataProcessor()
            : base()
        {
        }
    }


}
