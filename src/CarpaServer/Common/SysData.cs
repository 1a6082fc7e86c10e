using System;

namespace CarpaServer
{
    /// <summary>
    /// 系统配置：账套数据库 SysData 表的 SubName/SubValue
    /// </summary>
    public static class SysData
    {
        private static readonly SettingTable table = new SettingTable("SELECT SubName, SubValue FROM SysData");

        /// <summary>是否启用分支机构</summary>
        public static bool IfSType
        {
            get { return GetValue("ifstype") == "1"; }
        }

        /// <summary>是否启用外币</summary>
        public static bool IsForeignCurrency
        {
            get { return GetValue("isforeigncurrency") == "1"; }
        }

        /// <summary>是否启用发票</summary>
        public static bool IsInvoice
        {
            get { return GetValue("isinvoice") == "1"; }
        }

        /// <summary>是否启用组合商品</summary>
        public static bool CombinAtionProduct
        {
            get { return GetValue("combinationproduct") == "1"; }
        }

        /// <summary>是否启用分销或网店</summary>
        public static bool FxOrNet
        {
            get { return GetValue("fxornet") == "1"; }
        }

        /// <summary>费用是否计入应收应付（1 为计入）</summary>
        public static int expensetoar
        {
            get { return GetInt("expensetoar"); }
        }

        /// <summary>成本计算方式</summary>
        public static int Costing
        {
            get { return GetInt("costing"); }
        }

        /// <summary>固定资产的启用状态</summary>
        public static int Assets
        {
            get { return GetInt("assets"); }
        }

        /// <summary>是否启用财务系统</summary>
        public static bool isuseacsystem
        {
            get { return GetValue("isuseacsystem") == "1"; }
        }

        /// <summary>月结日期</summary>
        public static string MonthProcDate
        {
            get { return GetValue("monthprocdate"); }
        }

        /// <summary>当前日期（yyyy-MM-dd）</summary>
        public static string CruDate
        {
            get { return AppUtils.GetCruDate(); }
        }

        /// <summary>本月第一天（yyyy-MM-dd）</summary>
        public static string MothFirstDay
        {
            get { return DateTime.Today.ToString("yyyy-MM-01"); }
        }

        /// <summary>配置改动后清空缓存</summary>
        public static void InvalidateAllCache()
        {
            table.Invalidate();
        }

        /// <summary>配置改动后清空缓存</summary>
        public static void InvalidateCache()
        {
            table.Invalidate();
        }

        private static int GetInt(string subName)
        {
            int value;
            return int.TryParse(GetValue(subName), out value) ? value : 0;
        }

        /// <summary>SysData 表中该项的值；没有该项时为 null</summary>
        internal static string GetValue(string subName)
        {
            return table.GetValue(subName);
        }
    }
}

namespace CarpaServer
{
    /// <summary>
    /// R1 版本的系统配置缓存：即 SysData
    /// </summary>
    public static class SysData1
    {
        public static void InvalidateAllCache()
        {
            SysData.InvalidateAllCache();
        }

        public static void InvalidateCache()
        {
            SysData.InvalidateCache();
        }
    }
}
