/*
 * Gives the customer product refund detail grid a pager processor that keeps the base paging and
 * join behaviour and adds nothing after the join.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using Carpa.Data;
using Carpa.XiWa;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 客户商品退款明细表
    /// </summary>
    [Serializable]
    public class StatPtypeSellBackLineXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        /// <summary>
        /// Leaves the joined table unchanged.
        /// </summary>
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, DataTable table)
        {

        }

        public StatPtypeSellBackLineXWDbPagerDataProcessor()
            : base()
        {
        }
    }

}
