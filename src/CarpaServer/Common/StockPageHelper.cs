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
        /// <summary>按 DbName 取基本信息列表，同 BaseUtils.SelE</summary>
        public static DataTable List(IHashObject queryParams)
        {
            return BaseUtils.SelE(queryParams);
        }
    }

    /// <summary>
    /// 借出借入序列号期初页面的数据
    /// </summary>
    public static class LendSerialStartPageHelper
    {
        /// <summary>按 DbName 取基本信息列表，同 BaseUtils.SelE</summary>
        public static DataTable List(IHashObject queryParams)
        {
            return BaseUtils.SelE(queryParams);
        }
    }
}
