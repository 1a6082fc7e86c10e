namespace CarpaServer
{
    /// <summary>
    /// 账套的使用设置：Userconfig 表的 ConfigName/Value
    /// </summary>
    public static class UserConfig
    {
        private static readonly SettingTable table = new SettingTable("SELECT ConfigName, Value FROM Userconfig");

        /// <summary>客户、供应商不分开（往来单位合在一起）</summary>
        public static bool BtypeAll
        {
            get { return table.GetValue("btypeall") == "1"; }
        }

        /// <summary>启用双计量单位</summary>
        public static bool DoubleUnit
        {
            get { return table.GetValue("doubleunit") == "1"; }
        }

        /// <summary>设置改动后清空缓存</summary>
        public static void InvalidateCache()
        {
            table.Invalidate();
        }
    }
}
