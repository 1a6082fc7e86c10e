/*
 * Runs Web_ArApQueryResultTest through AppUtilsFunction with the given query parameters and
 * returns its result table.
 */
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Test
{
    /// <summary>
    /// 往来查询的测试
    /// </summary>
    public static class ArApFunction
    {
        /// <summary>往来查询的结果（Web_ArApQueryResultTest，参数取自查询参数）</summary>
        public static DataTable doArApQueryResultTest(IHashObject queryParams)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_ArApQueryResultTest", queryParams);
        }
    }
}
