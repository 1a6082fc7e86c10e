/*
 * Serializable set of string fields, each null until set. Beside the date range and filter ids,
 * strProcName carries the name of a stored procedure.
 */
using System;

namespace CarpaServer.Common
{
    /// <summary>
    /// OldLendOrBorrowBillPagerSource 的查询参数
    /// </summary>
    [Serializable]
    public class OldLendOrBorrowBillParams
    {
        public string strProcName;
        public string startDate;
        public string endDate;
        public string dealbtypeid;
        public string etypeid;
        public string ktypeid;
        public string ptypeid;
        public string chvOperatorID;
        public string oldBillType;
        public string stypeid;
        public string billtype;
        public string areatypeid;
        public string checketypeid;
    }
}
