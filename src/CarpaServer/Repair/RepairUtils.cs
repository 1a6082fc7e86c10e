/*
 * Thin wrappers that pass repair-module stock queries to StockUtils with a fixed procedure name or
 * SQL text.
 */
using CarpaServer.Stock;

namespace CarpaERP.Repair
{
    /// <summary>
    /// 维修（汽修）库存公共方法
    /// </summary>
    public static class RepairUtils
    {
        /// <summary>分支机构的期初库存数量（kind 为 0）或金额（kind 为 1），由 Web_GetStypePreDateQtyAndTotal 给出</summary>
        public static decimal GetStypePreDateQtyOrTotal(string startDate, string operatorId, string ptypeId, string ktypeId, string etypeId, string stypeId, int kind)
        {
            // All arguments pass through unchanged; the procedure uses kind to choose between
            // quantity (0) and amount (1).
            return StockUtils.GetPreDateValue("Web_GetStypePreDateQtyAndTotal", startDate, operatorId, ptypeId, ktypeId, etypeId, stypeId, kind);
        }

        /// <summary>操作员的维修库存查询配置；没有配置时为 null</summary>
        public static System.Data.DataRow GetUserWxStockConfig()
        {
            return StockUtils.GetOperatorRow("SELECT * FROM UserWxStockConfig WHERE OperatorID=@OperatorID");
        }
    }
}
