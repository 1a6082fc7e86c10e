namespace CarpaServer.Account
{
    /// <summary>
    /// 往来账公共方法
    /// </summary>
    public static class AccountUtils
    {
        /// <summary>客户与供应商是否合为往来单位：合为 1，分开为 0</summary>
        public static int CheckBtypeAll()
        {
            return UserConfig.BtypeAll ? 1 : 0;
        }
    }
}
