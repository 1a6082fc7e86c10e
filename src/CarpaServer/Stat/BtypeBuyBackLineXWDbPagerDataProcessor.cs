/*
 * A paged data processor for the counterparty purchase or sales return trend report whose
 * after-join step is empty, so the joined table gets no extra processing.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.Stat
{
    /// <summary>
    /// 查询客户(供应商)采购(销售)退货额走势报表
    /// </summary>
    [Serializable]
    public class BtypeBuyBackLineXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        #region DbPagerDataProcessor 成员

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }

        #endregion
    }
}
