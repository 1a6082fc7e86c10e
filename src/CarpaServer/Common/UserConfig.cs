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

        #region 其他设置：Userconfig 中同名（小写）的项

        /// <summary>Userconfig 的 mngcargospace 项为 1</summary>
        public static bool mngcargospace
        {
            get { return table.GetValue("mngcargospace") == "1"; }
        }

        /// <summary>Userconfig 的 serialrelation 项为 1</summary>
        public static bool serialRelation
        {
            get { return table.GetValue("serialrelation") == "1"; }
        }

        /// <summary>Userconfig 的 isposstart 项为 1</summary>
        public static bool IsPosStart
        {
            get { return table.GetValue("isposstart") == "1"; }
        }

        /// <summary>Userconfig 的 vipbillstoredbystypeid 项为 1</summary>
        public static bool vipBillStoredByStypeId
        {
            get { return table.GetValue("vipbillstoredbystypeid") == "1"; }
        }

        /// <summary>Userconfig 的 usepostrans 项为 1</summary>
        public static bool usepostrans
        {
            get { return table.GetValue("usepostrans") == "1"; }
        }

        /// <summary>Userconfig 的 usecardreaderequipment 项为 1</summary>
        public static bool UseCardReaderEquipment
        {
            get { return table.GetValue("usecardreaderequipment") == "1"; }
        }

        /// <summary>Userconfig 的 ifusegoodsnumber 项为 1</summary>
        public static bool IfUseGoodsNumber
        {
            get { return table.GetValue("ifusegoodsnumber") == "1"; }
        }

        /// <summary>Userconfig 的 ifbillcode 项为 1</summary>
        public static bool IfBillCode
        {
            get { return table.GetValue("ifbillcode") == "1"; }
        }

        /// <summary>Userconfig 的 billeditemployee 项为 1</summary>
        public static bool BillEditEmployee
        {
            get { return table.GetValue("billeditemployee") == "1"; }
        }

        /// <summary>Userconfig 的 mngserial 项为 1</summary>
        public static bool mngSerial
        {
            get { return table.GetValue("mngserial") == "1"; }
        }

        /// <summary>Userconfig 的 iswd 项为 1</summary>
        public static bool iswd
        {
            get { return table.GetValue("iswd") == "1"; }
        }

        /// <summary>Userconfig 的 vipcarddonotinput 项为 1</summary>
        public static bool VipCardDoNotInput
        {
            get { return table.GetValue("vipcarddonotinput") == "1"; }
        }

        /// <summary>Userconfig 的 passoneday 项为 1</summary>
        public static bool PassOneDay
        {
            get { return table.GetValue("passoneday") == "1"; }
        }

        /// <summary>Userconfig 的 nobillcode 项为 1</summary>
        public static bool NoBillCode
        {
            get { return table.GetValue("nobillcode") == "1"; }
        }

        /// <summary>Userconfig 的 independentoutprice 项为 1</summary>
        public static bool IndependentOutPrice
        {
            get { return table.GetValue("independentoutprice") == "1"; }
        }

        /// <summary>Userconfig 的 ifmulticode 项为 1</summary>
        public static bool IfMultiCode
        {
            get { return table.GetValue("ifmulticode") == "1"; }
        }

        /// <summary>Userconfig 的 billrememployee 项为 1</summary>
        public static bool BillRemEmployee
        {
            get { return table.GetValue("billrememployee") == "1"; }
        }

        /// <summary>Userconfig 的 billrembtype 项为 1</summary>
        public static bool BillRemBtype
        {
            get { return table.GetValue("billrembtype") == "1"; }
        }

        /// <summary>Userconfig 的 billrembilldate 项为 1</summary>
        public static bool BillRemBillDate
        {
            get { return table.GetValue("billrembilldate") == "1"; }
        }

        /// <summary>Userconfig 的 vipbirthdaybj 项为 1</summary>
        public static bool VipBirthDayBj
        {
            get { return table.GetValue("vipbirthdaybj") == "1"; }
        }

        /// <summary>Userconfig 的 virtualqtysql 项</summary>
        public static string VirtualQtySQL
        {
            get { return table.GetValue("virtualqtysql"); }
        }

        #endregion

        /// <summary>设置改动后清空缓存</summary>
        public static void InvalidateCache()
        {
            table.Invalidate();
        }
    }
}
