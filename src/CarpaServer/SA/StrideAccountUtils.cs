/*
 * Runs a cross-company query by adding the operator and the chosen scheme's connection string to
 * the caller's parameters and handing them to one stored procedure.
 */
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.SA
{
    /// <summary>
    /// 跨账套查询：按方案（schemeid）所含的账套统计，由当前账套的 Web_QueryStrideAccount 汇总
    /// </summary>
    public class StrideAccountUtils
    {
        public DataTable QueryStrideAccount(IHashObject queryParams)
        {
            queryParams.CheckSetValue("operatorid", UserInfo.UserID);
            // queryParams is changed in place; a missing schemeid is passed as an empty string.
            queryParams["accconstr"] = CarpaServer.ReportSelectorBase.RsUtilsService.GetSAConnStr(queryParams.GetValue<string>("schemeid", ""));
            return AppUtilsFunction.ExecuteProcedure("Web_QueryStrideAccount", queryParams);
        }
    }
}
