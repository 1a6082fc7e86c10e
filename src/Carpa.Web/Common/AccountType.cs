using Carpa.Web.Ajax;

namespace CarpaServer.Common
{
    /// <summary>
    /// 账户类型枚举
    /// </summary>
    public enum AccountType
    {
        /// <summary>
        /// 费用账户
        /// </summary>
        Fee=1,
        /// <summary>
        /// 其他账户
        /// </summary>
        Other=2,
        /// <summary>
        /// 银行账户
        /// </summary>
        Bank=3,
        /// <summary>
        /// 固定资产账户
        /// </summary>
        Fixed=4
    }



}
