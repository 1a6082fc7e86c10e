/*
 * A serializable class that only holds the filters for choosing a draft bill. It has no logic, so
 * which fields are honoured depends on the code that reads it.
 */
using System;

namespace CarpaServer
{
    /// <summary>
    /// 选择草稿单据的查询参数（CarpaServer.Common 与 CarpaServer.Base 的 FillSelectDraftBillDataSource 所用）
    /// </summary>
    [Serializable]
    public class FillSelectDraftBillQueryParams
    {
        public string billcode;
        public string chargeofftype;
        public string checke;
        public int cid;
        public string dtypeid;
        /// <summary>
        /// startDate/endDate and startdate/enddate are four distinct fields because C# names are
        /// case-sensitive. Setting one pair leaves the other pair at null.
        /// </summary>
        public string startDate;
        public string endDate;
        public string startdate;
        public string enddate;
        public string etypeid;
        public string fapiaocode;
        public string filterbill;
        public string frombilltype;
        public int isini;
        public string ktypeid;
        public string strBillType;
        public string strCurrencyID;
        public string stypeid;
        public string stypeid2;
        public string bTypeID;
        public string dealbTypeID;
        public string eTypeID;
        public string raTypeID;
        public int ifaudit;
    }
}
