using System;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 导出查询方法的查询参数类
    /// </summary>
    [Serializable]
    public class FillSearchNewTcBillDataQueryParams : XWDbPagerQueryParams
    {
        /// <summary>
        /// 单据编号
        /// </summary>
     public string billcode { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
     public string startdate { get; set; }
     /// <summary>
     /// Pairs with startdate. Either may be left empty, which gives a one-sided BillDate filter.
     /// </summary>
     public string enddate { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
     public string explain { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
     public string comment{ get; set; }
     
        /// <summary>
        /// 提成方案
        /// </summary>
     public string schemeid { get; set; }
        /// <summary>
        /// 业务员
        /// </summary>
     public string stypeid { get; set; }
        /// <summary>
        /// 提成日期
        /// </summary>
     public string tcstartdate { get; set; }
     /// <summary>
     /// Pairs with tcstartdate. If only one is given, it is matched exactly, not as a bound.
     /// </summary>
     public string  tcenddate { get; set; }
     /// <summary>
     /// Passed as is and compared with BillState.
     /// </summary>
     public string auditstate { get; set; }
 



    }
}
