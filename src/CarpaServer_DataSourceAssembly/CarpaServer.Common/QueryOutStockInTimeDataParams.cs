/*
 * Serializable holder for the out-stock query's values as public fields. It has usercode and the
 * out-side fields, and every field is a string except the integer isap.
 */
using System;

namespace CarpaServer.Common
{
    /// <summary>
    /// OutStockInTimeDataSource 的查询参数
    /// </summary>
    [Serializable]
    public class QueryOutStockInTimeDataParams
    {
        public string usercode;
        public string qty;
        public string isunittwo;
        public string ktypeid;
        public string stypeid;
        public string cargoidin;
        public string cargofullnamein;
        public string outcargoid;
        public string outcargofullname;
        public string outgoodsnumbers;
        public string outProduceDates;
        public string outValidDates;
        public string outItemIDs;
        public string outIsCombineds;
        /// <summary>
        /// Because isap is an int, an unset value reads as 0 rather than null.
        /// </summary>
        public int isap;
    }
}
