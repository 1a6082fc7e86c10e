namespace CarpaServer
{
    /// <summary>
    /// 账套的使用设置，取自 SysData
    /// </summary>
    public static class UserConfig
    {
        /// <summary>客户、供应商不分开（往来单位合在一起）</summary>
        public static bool BtypeAll
        {
            get { return SysData.GetValue("btypeall") == "1"; }
        }

        /// <summary>启用双计量单位</summary>
        public static bool DoubleUnit
        {
            get { return SysData.GetValue("doubleunit") == "1"; }
        }
    }
}
