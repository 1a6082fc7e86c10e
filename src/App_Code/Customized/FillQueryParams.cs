/*
 * Two serializable classes that only hold fields. The first carries the filters for searching
 * bills to import into an order. The second carries the filters for listing the goods lines of one
 * such bill. Neither class has any logic, so which fields matter depends on the code that fills
 * and reads them.
 */
using System;

namespace CarpaServer.Common
{
    /// <summary>
    /// 导入订单：查询单据的参数
    /// </summary>
    [Serializable]
    public class FillSearchQueryParams
    {
        public string startDate;
        public string endDate;
        public string frombilltype;
        public string frombillcode;
        public string stypeid;
        public string kTypeId;
        public string eTypeId;
        public string explain;
        public string comment;
        /// <summary>是否已经导入完毕</summary>
        public int ifcomplete;
        public string checke;
        public string pTypeId;
        public string flag;
        public int billstate;
        public string btypeid;
    }

    /// <summary>
    /// 导入订单：查询单据商品的参数
    /// </summary>
    [Serializable]
    public class FillPtypeQueryParams
    {
        /// <summary>单据编号</summary>
        public string nBillId;
        public string loadcomplete;
        public int billtype;
        public string ptypeid;
        public string flag;
        public string frombilltype;
        public string ktypeid;
    }
}
