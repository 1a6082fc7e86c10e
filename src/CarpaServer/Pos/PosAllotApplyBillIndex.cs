/*
 * Defines the serializable header and detail-line records of an allot apply bill, both built on
 * ObjectHashMapper. The header holds bill identity, date, people, stores and state, along with a
 * list of detail lines, a list of delivery applications and a total.
 */
using System;
using CarpaServer.Common;
using System.Collections.Generic;

namespace CarpaServer.Pos
{
    [Serializable]
    public class PosAllotApplyBillIndex : ObjectHashMapper
    {
        /// <summary>
        /// Starts at -1 until a real bill number ID is assigned.
        /// </summary>
        public int BillNumberId = -1;
        /// <summary>
        /// The bill type defaults to 22 for every new index.
        /// </summary>
        public int BillType = 22;
        public string BillCode = string.Empty;
        /// <summary>
        /// DateTime.MinValue marks a date that has not been set.
        /// </summary>
        public DateTime BillDate = DateTime.MinValue;
        public string ApplyEtypeId = string.Empty;
        public string ApplyEfullname = string.Empty;
        public string StypeId = string.Empty;
        public string Sfullname = string.Empty;
        public string DtypeId = string.Empty;
        public string Dfullname = string.Empty;
        public string KtypeId = string.Empty;
        public string Kfullname = string.Empty;
        public string InKtypeId = string.Empty;
        public string InKfullname = string.Empty;
        public string Comment = string.Empty;
        public string Explain = string.Empty;
        public int BillState = 0;
        public decimal Qty = 0;
        public string CheckE = string.Empty;
        public int IsAutoGenerate = 0;

        /// <summary>
        /// Both lists start empty rather than null, so callers can add lines or iterate over them
        /// straight away.
        /// </summary>
        public List<PosAllotApplyBill> AllotApplies = new List<PosAllotApplyBill>();
        public decimal Total = 0;
        public List<DeliveryApplyBill> DeliveryApplys = new List<DeliveryApplyBill>();
    }

    [Serializable]
    public class PosAllotApplyBill : ObjectHashMapper
    {
        /// <summary>
        /// Row position of the line within the bill; it starts at 0.
        /// </summary>
        public int __rowIndex = 0;
        /// <summary>
        /// Declared here as decimal, whereas the header's BillNumberId is an int.
        /// </summary>
        public decimal BillNumberId = 0;
        public string PtypeId = string.Empty;
        public string UserCode = string.Empty;
        public string FullName = string.Empty;
        public decimal Qty = 0;
        /// <summary>
        /// These nullable fields start at 0, not null, so they stay null only if null is assigned
        /// explicitly.
        /// </summary>
        public int? BaseUnitId = 0;
        public int UnitId = 0;
        public string KtypeId = string.Empty;
        public string InKtypeId = string.Empty;
        public int? ItemId = 0;
        public int? IsCombined = 0;
        public string Comment = string.Empty;
    }
}
