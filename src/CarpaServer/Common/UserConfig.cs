using CarpaServer.Common;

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

        /// <summary>Userconfig 的 paymenforbill 项为 1：收付款环节按单结算</summary>
        public static bool paymenforbill
        {
            get { return table.GetValue("paymenforbill") == "1"; }
        }

        /// <summary>Userconfig 的 paymentforptype 项为 1：收付款环节按商品结算</summary>
        public static bool paymentforptype
        {
            get { return table.GetValue("paymentforptype") == "1"; }
        }

        /// <summary>Userconfig 的 paymentsreceived 项：控制单据上的收付款不大于本单金额（0 为不控制）</summary>
        public static int paymentsreceived
        {
            get { int value; return int.TryParse(table.GetValue("paymentsreceived"), out value) ? value : 0; }
        }

        /// <summary>Userconfig 的 apikey 项：短信平台的 apikey</summary>
        public static string ApiKey
        {
            get { return table.GetValue("apikey"); }
        }

        /// <summary>Userconfig 的 billcodecreatetime 项：单据编号序号的产生时机，0 保存时（默认），2 审核时</summary>
        public static string BillCodeCreateTime
        {
            get { return table.GetValue("billcodecreatetime") ?? "0"; }
        }

        /// <summary>Userconfig 的 billcodeallowrepeat 项为 1：单据编号允许重复</summary>
        public static bool BillCodeAllowRepeat
        {
            get { return table.GetValue("billcodeallowrepeat") == "1"; }
        }

        /// <summary>Userconfig 的 isauditingmessage 项为 1：发送审核提醒</summary>
        public static bool isAuditingMessage
        {
            get { return table.GetValue("isauditingmessage") == "1"; }
        }

        /// <summary>Userconfig 的 postransktypelimit 项为 1：门店配送按仓库权限控制</summary>
        public static bool postransktypelimit
        {
            get { return table.GetValue("postransktypelimit") == "1"; }
        }

        /// <summary>Userconfig 的 autocreateresume 项为 1：摘要为空时自动生成</summary>
        public static bool AutoCreateResume
        {
            get { return table.GetValue("autocreateresume") == "1"; }
        }

        /// <summary>Userconfig 的 qtysaleback 项为 1：退货数量不能大于原单数量</summary>
        public static bool QtySaleBack
        {
            get { return table.GetValue("qtysaleback") == "1"; }
        }

        /// <summary>Userconfig 的 gridtype 项：单据表格的样式（1 为不显示折扣的简洁样式）</summary>
        public static int Gridtype
        {
            get { int value; return int.TryParse(table.GetValue("gridtype"), out value) ? value : 0; }
        }

        #endregion

        #region 单据打印：Userconfig 中“项名+单据类型”的项，为 0 时不许，没有该项时许可

        /// <summary>新单可打印</summary>
        public static bool BillPrintNew(int billtype) { return table.GetValue("billprintnew" + billtype) != "0"; }
        public static bool BillPrintNew(BillType billtype) { return BillPrintNew((int)billtype); }

        /// <summary>草稿可打印</summary>
        public static bool BillPrintDraft(int billtype) { return table.GetValue("billprintdraft" + billtype) != "0"; }
        public static bool BillPrintDraft(BillType billtype) { return BillPrintDraft((int)billtype); }

        /// <summary>过账单可打印</summary>
        public static bool BillPrintOrder(int billtype) { return table.GetValue("billprintorder" + billtype) != "0"; }
        public static bool BillPrintOrder(BillType billtype) { return BillPrintOrder((int)billtype); }

        /// <summary>草稿打印时跳过预览</summary>
        public static bool BillPrintDraftSkip(BillType billtype) { return table.GetValue("billprintdraftskip" + (int)billtype) == "1"; }

        /// <summary>过账单打印时跳过预览</summary>
        public static bool BillPrintOrderSkip(BillType billtype) { return table.GetValue("billprintorderskip" + (int)billtype) == "1"; }

        #endregion

        /// <summary>设置改动后清空缓存</summary>
        public static void InvalidateCache()
        {
            table.Invalidate();
        }
    }
}
