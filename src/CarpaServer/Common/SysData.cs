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

        /// <summary>过账参数：0 为需要内控录用、过账权限的常规模式</summary>
        public static int postingparameter
        {
            get { return GetInt("postingparameter"); }
        }

        /// <summary>SysData 的 tbcount 项：账套的数据量（单据数），大账套另做文档权限的检查</summary>
        public static int TbCount
        {
            get { return GetInt("tbcount"); }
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

        /// <summary>是否启用自由项</summary>
        public static bool IsFreeItem
        {
            get { return GetValue("isfreeitem") == "1"; }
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

        #region 其他设置：SysData 中同名（小写）的项

        /// <summary>SysData 的 voucherdatetype 项</summary>
        public static int voucherdatetype
        {
            get { return GetInt("voucherdatetype"); }
        }

        /// <summary>SysData 的 lanvatocontrollineofcredit 项</summary>
        public static int LanvatoControlLineOfCredit
        {
            get { return GetInt("lanvatocontrollineofcredit"); }
        }

        /// <summary>SysData 的 template 项</summary>
        public static int template
        {
            get { return GetInt("template"); }
        }

        /// <summary>SysData 的 hyyunsms_usercode 项</summary>
        public static string hyyunsms_usercode
        {
            get { return GetValue("hyyunsms_usercode"); }
        }

        /// <summary>SysData 的 hyyunsms_appkey 项</summary>
        public static string hyyunsms_appkey
        {
            get { return GetValue("hyyunsms_appkey"); }
        }

        /// <summary>SysData 的 wms_username 项</summary>
        public static string wms_username
        {
            get { return GetValue("wms_username"); }
        }

        /// <summary>SysData 的 wms_password 项</summary>
        public static string wms_password
        {
            get { return GetValue("wms_password"); }
        }

        /// <summary>SysData 的 wms_companyname 项</summary>
        public static string wms_companyname
        {
            get { return GetValue("wms_companyname"); }
        }

        /// <summary>SysData 的 wmsloginurl 项</summary>
        public static string WMSLoginUrl
        {
            get { return GetValue("wmsloginurl"); }
        }

        /// <summary>SysData 的 useatypefrom 项</summary>
        public static string UseAtypeFrom
        {
            get { return GetValue("useatypefrom"); }
        }

        /// <summary>SysData 的 sysstartdate 项</summary>
        public static string SysStartDate
        {
            get { return GetValue("sysstartdate"); }
        }

        /// <summary>SysData 的 usepickgoods 项为 1</summary>
        public static bool UsePickGoods
        {
            get { return GetValue("usepickgoods") == "1"; }
        }

        /// <summary>SysData 的 useonshelves 项为 1</summary>
        public static bool UseOnShelves
        {
            get { return GetValue("useonshelves") == "1"; }
        }

        /// <summary>SysData 的 stypeindependentopen 项为 1</summary>
        public static bool StypeIndependentOpen
        {
            get { return GetValue("stypeindependentopen") == "1"; }
        }

        /// <summary>SysData 的 showbillcalculatetax 项为 1</summary>
        public static bool ShowBillCalculateTax
        {
            get { return GetValue("showbillcalculatetax") == "1"; }
        }

        /// <summary>SysData 的 isphysicalsstock 项为 1</summary>
        public static bool IsPhysicalsStock
        {
            get { return GetValue("isphysicalsstock") == "1"; }
        }

        /// <summary>SysData 的 kdbirdaccountforuser 项为 1</summary>
        public static bool kdbirdaccountforuser
        {
            get { return GetValue("kdbirdaccountforuser") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_vip 项为 1</summary>
        public static bool LIMIT_MENU_VIP
        {
            get { return GetValue("limit_menu_vip") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_stock 项为 1</summary>
        public static bool LIMIT_MENU_STOCK
        {
            get { return GetValue("limit_menu_stock") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_sale 项为 1</summary>
        public static bool LIMIT_MENU_SALE
        {
            get { return GetValue("limit_menu_sale") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_repair 项为 1</summary>
        public static bool LIMIT_MENU_REPAIR
        {
            get { return GetValue("limit_menu_repair") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_finance 项为 1</summary>
        public static bool LIMIT_MENU_FINANCE
        {
            get { return GetValue("limit_menu_finance") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_come 项为 1</summary>
        public static bool LIMIT_MENU_COME
        {
            get { return GetValue("limit_menu_come") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_buy 项为 1</summary>
        public static bool LIMIT_MENU_BUY
        {
            get { return GetValue("limit_menu_buy") == "1"; }
        }

        /// <summary>SysData 的 limit_menu_ac 项为 1</summary>
        public static bool LIMIT_MENU_AC
        {
            get { return GetValue("limit_menu_ac") == "1"; }
        }

        /// <summary>SysData 的 usetransport 项为 1</summary>
        public static bool UseTransport
        {
            get { return GetValue("usetransport") == "1"; }
        }

        /// <summary>SysData 的 uselanvatotype 项为 1</summary>
        public static bool useLanvatoType
        {
            get { return GetValue("uselanvatotype") == "1"; }
        }

        /// <summary>SysData 的 writebilldatechangelog 项为 1</summary>
        public static bool writebilldatechangelog
        {
            get { return GetValue("writebilldatechangelog") == "1"; }
        }

        #endregion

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
