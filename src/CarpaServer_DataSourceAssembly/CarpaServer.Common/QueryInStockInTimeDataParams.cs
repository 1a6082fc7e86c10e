/*
 * Serializable holder for the in-stock query's values as public fields. Every field is a string
 * except the integer isap.
 */
using System;

namespace CarpaServer.Common
{
    /// <summary>
    /// InStockInTimeDataSource 的查询参数
    /// </summary>
    [Serializable]
    public class QueryInStockInTimeDataParams
    {
        public string qty;
        public string isunittwo;
        public string ktypeid;
        public string ptypeid;
        public string stypeid;
        public string cargoidin;
        public string cargofullnamein;
        public string outcargoid;
        public string outcargofullname;
        public string ingoodsnumbers;
        public string inProduceDates;
        public string inValidDates;
        public string inItemIDs;
        public string inIsCombineds;
        /// <summary>
        /// Because isap is an int, an unset value reads as 0 rather than null.
        /// </summary>
        public int isap;
    }
}
