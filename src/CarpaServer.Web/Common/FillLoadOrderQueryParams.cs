/*
 * A serializable class that only carries the filters for loading order bills. The class sets no
 * defaults, so unset strings stay null and unset numbers stay 0.
 */
using System;

namespace CarpaServer.Common
{
    /// <summary>
    /// FillLoadOrderBillDataSource 的查询参数
    /// </summary>
    [Serializable]
    public class FillLoadOrderQueryParams
    {
        public string startDate;
        public string endDate;
        public string billType;
        public int ifaudit;
        public string dealbtypeid;
        public string stypeid;
        public int isini;
        public string billproperty;
        public string cid;
        public string kTypeId;
        public string areatypeid;
        public string checketypeid;
        /// <summary>
        /// loadcomplete and billtype are ints here, so an absent value reads as 0 rather than null.
        /// </summary>
        public int loadcomplete;
        public int oldBillType;
        public string reachDate;
        public string eTypeId;
        public string billcode;
        public string pTypeId;
        public string explain;
        public string comment;
        public string orderState;
        public string nBillId;
        public int billtype;
        public string showServicePtype;
    }
}
