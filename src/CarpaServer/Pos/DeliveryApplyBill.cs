/*
 * Serializable row object for a delivery apply bill line. It holds item, warehouse, quantity,
 * price, cargo and multi-unit fields as public fields, each starting at zero or an empty string.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Pos
{
    [Serializable]
    public class DeliveryApplyBill:ObjectHashMapper
    {
        public Int32 __rowIndex = 0;
        public Decimal BillNumberId = 0;
        public string PtypeId = string.Empty;
        public string UserCode = string.Empty;
        public string FullName = string.Empty;
        public Decimal Qty = 0;
        public string KtypeId = string.Empty;
        public string InKtypeId = string.Empty;
        /// <summary>
        /// ItemId and IsCombined are nullable but start at 0 rather than null.
        /// </summary>
        public Int32? ItemId = 0;
        public Int32? IsCombined = 0;
        public string Comment = string.Empty;
        public Decimal DeliveryQty = 0;
        public Decimal Price = 0;
        public Decimal Total = 0;
        public int UnitId = 0;
        public int MUnitID = 0;
        public decimal MQty = 0;
        public decimal MUnitRate = 0;
        public string MUnitMsg = string.Empty;
        public decimal MPrice = 0;
        public int CargoID = 0;
    }
}
