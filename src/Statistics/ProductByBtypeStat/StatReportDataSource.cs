/*
 * Serves several statistics reports through one stored procedure, QP_QueryStatReport. The
 * constructor ensures the single-date and range date keys exist with empty defaults and stamps the
 * operator. It adds no summary items.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using System.Data.SqlClient;

namespace CarpaServer.QP.Stat
{
    //按单比重统计                  
    //按客户比重统计
    //单据比重配置统计
    //客户比重配置统计
    //交货情况统计
    //工序单交货情况统计
    //物料交货情况统计
    //下单数量统制统计
    [Serializable]
    public class StatReportDataSource : XWDbPagerDataSource
    {
        public StatReportDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // CheckSetValue leaves any date the caller supplied and otherwise supplies an empty
            // string, so the procedure always receives these five keys.
            queryParams.CheckSetValue("singledate", "");
            queryParams.CheckSetValue("startdate", "");
            queryParams.CheckSetValue("enddate", "");
            queryParams.CheckSetValue("mstartdate", "");
            queryParams.CheckSetValue("menddate", "");
            queryParams["OperatorId"] = UserInfo.UserID;

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {            
            return AppUtilsFunction.ExecuteProcedure("QP_QueryStatReport", queryParams);
        }
    }
}
