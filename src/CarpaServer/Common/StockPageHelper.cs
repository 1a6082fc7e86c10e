/*
 * Gives several pages a static List that turns the page's query parameters into a DataTable. The
 * stock and account helpers both call BaseUtils.SelE with the parameters unchanged. The other
 * three pass them to AppUtilsFunction.ExecuteProcedure with a fixed procedure name.
 */
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 仓库页面的数据
    /// </summary>
    public static class StockPageHelper
    {
        /// <summary>按 DbName 取基本信息列表，同 BaseUtils.SelE</summary>
        public static DataTable List(IHashObject queryParams)
        {
            // No page kind is passed along, so this and AtypePageHelper.List return the same table
            // for the same queryParams.
            return BaseUtils.SelE(queryParams);
        }
    }

    /// <summary>
    /// 账户页面的数据
    /// </summary>
    public static class AtypePageHelper
    {
        /// <summary>按 DbName 取基本信息列表，同 BaseUtils.SelE</summary>
        public static DataTable List(IHashObject queryParams)
        {
            return BaseUtils.SelE(queryParams);
        }
    }

    /// <summary>
    /// 固定资产页面的数据
    /// </summary>
    public static class BassertPageHelper
    {
        /// <summary>资产负债表的行：以 Web_BalanceSheetQuery 取资产（typeid、total）与负债及权益（typeid1、total1）两边，参数取自页面的查询参数</summary>
        public static DataTable List(IHashObject queryParams)
        {
            // Only the procedure name differs from the two serial-number helpers below.
            return AppUtilsFunction.ExecuteProcedure("Web_BalanceSheetQuery", queryParams);
        }
    }

    /// <summary>
    /// 借出借入序列号期初页面的数据
    /// </summary>
    public static class LendSerialStartPageHelper
    {
        /// <summary>以 Web_LendSerialStart 取期初的序列号，参数取自页面的查询参数</summary>
        public static DataTable List(IHashObject queryParams)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_LendSerialStart", queryParams);
        }
    }
}

namespace CarpaServer.Page
{
    /// <summary>
    /// 序列号期初页面的数据
    /// </summary>
    public static class SerialStartPageDataSourceHelper
    {
        /// <summary>以 Web_SerialStartPage 取期初的序列号，参数取自页面的查询参数</summary>
        public static DataTable List(IHashObject queryParams)
        {
            // Declared in CarpaServer.Page, so code outside that namespace needs a using or the
            // full name to reach it.
            return AppUtilsFunction.ExecuteProcedure("Web_SerialStartPage", queryParams);
        }
    }
}
