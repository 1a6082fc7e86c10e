/*
 * Holds the field layout and header checks for imported bills. Fields are filled from spreadsheet
 * columns; then PreProcess checks the code and date, BaseChecker resolves names to IDs in the
 * company database, and FormatNumberProcess rounds the totals. The checks return a message string
 * on failure and null on success, while BaseBillIndexModel.Save returns an empty string on
 * success. BaseBillIndexModel writes the header through a stored procedure and hands back the new
 * bill's internal number.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.ImportService.BillProcessActions;

namespace CarpaServer.ImportService.BillModel
{
    /// <summary>
    /// 导入的数值没有填时的值：各数值字段先取它，导入后仍是它即表格中没有该列。取两位小数，金额的位数校验不因它报错
    /// </summary>
    public static class DefaultNumberValue
    {
        public const decimal PI = 3.14M;
    }

    /// <summary>
    /// 导入单据表头要校验的基本信息
    /// </summary>
    [Flags]
    public enum enumBaseInfoChecker
    {
        /// <summary>
        /// The values are powers of two so callers can combine checks; for example, Stype |
        /// DealBtype is 3 and makes BaseChecker run both.
        /// </summary>
        Stype = 1,
        DealBtype = 2,
        Btype = 4,
        Etype = 8,
        Department = 16,
        Currency = 32
    }

    /// <summary>
    /// 导入单据的表头：基本信息与合计
    /// </summary>
    public class BillIndexWithBaseInfoAndTotal
    {
        public string BillCode = string.Empty;
        public string BillDate = string.Empty;
        public string Explain = string.Empty;
        public string Comment = string.Empty;
        /// <summary>表格中的基本信息（编号或名称）</summary>
        public string StypeName = string.Empty, DealBtypeName = string.Empty, BtypeName = string.Empty, EmployeeName = string.Empty, DepartmentName = string.Empty, CurrencyName = string.Empty;
        /// <summary>校验后得到的基本信息</summary>
        public string StypeID = string.Empty, DealBtypeID = string.Empty, BtypeID = string.Empty, EmployeeID = string.Empty, DepartmentID = string.Empty, AcAccountID = string.Empty;
        /// <summary>
        /// These defaults of 1 stay in place unless BaseChecker finds a currency row.
        /// </summary>
        public int CurrencyID = 1;
        public decimal CurrencyRate = 1;
        /// <summary>本位币（汇率为 1）</summary>
        public bool IsStandardMoney = true;
        public CalcType calcType = CalcType.OC_Multiplication;
        public decimal TotalQty, CompleteQty;
        public decimal TotalMoney, NTotalMoney, InvoiceMoney, NInvoiceMoney;
        /// <summary>
        /// Only NCompleteTotal starts at the sentinel; CompleteTotal and the other totals start at
        /// 0.
        /// </summary>
        public decimal CompleteTotal, NCompleteTotal = DefaultNumberValue.PI;
    }

    /// <summary>
    /// 导入的单据：表头的校验（PreProcess、BaseChecker）与数值的取位
    /// </summary>
    public class BillBaseModel : BillIndexWithBaseInfoAndTotal
    {
        public int BillType;
        public int BillNumberID;
        public string MakerUserID = string.Empty;
        /// <summary>
        /// Both are null until SetParam runs, and SetParam reads configInfo.UserID, so configInfo
        /// must not be null.
        /// </summary>
        protected ConnectData connectData;
        protected ConfigInfo configInfo;

        /// <summary>导入所连的账套与设置；制单人为导入的操作员</summary>
        public void SetParam(ConnectData connectData, ConfigInfo configInfo)
        {
            this.connectData = connectData;
            this.configInfo = configInfo;
            MakerUserID = configInfo.UserID;
        }

        /// <summary>编号、日期必填，日期须是日期</summary>
        public string PreProcess()
        {
            DateTime date;
            if (string.IsNullOrEmpty(BillCode)) return "单据编号不能为空！";
            if (string.IsNullOrEmpty(BillDate)) return "单据日期不能为空！";
            // TryParse uses the current culture, so which texts count as dates depends on the
            // server's culture settings.
            if (!DateTime.TryParse(BillDate, out date)) return string.Format("单据日期【{0}】不是有效的日期！", BillDate);
            // The field is rewritten in place to yyyy-MM-dd, so later steps see one format, and a
            // second PreProcess call still succeeds.
            BillDate = date.ToString("yyyy-MM-dd");
            return null;
        }

        /// <summary>
        /// 校验所指的各项基本信息：按编号或全名找到未删除的末级项，写入对应的 ID；分支机构在启用时必填，往来单位必填；
        /// 币种没填时为本位币
        /// </summary>
        public string BaseChecker(enumBaseInfoChecker checkers, DbHelper dbHelper)
        {
            string error = null;
            if ((checkers & enumBaseInfoChecker.Stype) != 0)
            {
                // Required-field failures return at once, even if an earlier lookup already set an
                // error; SysData.IfSType decides whether a branch is required.
                if (SysData.IfSType && string.IsNullOrEmpty(StypeName)) return "分支机构不能为空！";
                // error ?? keeps the first lookup failure. Once error is set, later Find calls do
                // not run, so their ID fields keep their previous values.
                error = error ?? BaseInfoLookup.Find(dbHelper, "SType", "分支机构", StypeName, out StypeID);
            }
            if ((checkers & enumBaseInfoChecker.DealBtype) != 0)
            {
                if (string.IsNullOrEmpty(DealBtypeName)) return "往来单位不能为空！";
                error = error ?? BaseInfoLookup.Find(dbHelper, "btype", "往来单位", DealBtypeName, out DealBtypeID);
            }
            // Btype, Etype and Department are optional: Find returns null for an empty name and
            // leaves the ID empty.
            if ((checkers & enumBaseInfoChecker.Btype) != 0)
                error = error ?? BaseInfoLookup.Find(dbHelper, "btype", "往来单位", BtypeName, out BtypeID);
            if ((checkers & enumBaseInfoChecker.Etype) != 0)
                error = error ?? BaseInfoLookup.Find(dbHelper, "employee", "经手人", EmployeeName, out EmployeeID);
            if ((checkers & enumBaseInfoChecker.Department) != 0)
                error = error ?? BaseInfoLookup.Find(dbHelper, "Department", "部门", DepartmentName, out DepartmentID);
            // The currency is resolved only when no earlier lookup failed.
            if (error == null && (checkers & enumBaseInfoChecker.Currency) != 0)
            {
                // The parameter is added even in the no-name branch, whose query does not use it.
                dbHelper.AddParameter("@fullname", CurrencyName ?? string.Empty);
                // An empty name picks the row flagged Sysrow=1; otherwise FullName must match the
                // name exactly.
                IHashObject currency = string.IsNullOrEmpty(CurrencyName)
                    ? dbHelper.SelectFirstRow("SELECT CId AS cid,Rate AS rate FROM Ac_Currency WHERE Deleted=0 AND Sysrow=1")
                    : dbHelper.SelectFirstRow("SELECT CId AS cid,Rate AS rate FROM Ac_Currency WHERE Deleted=0 AND FullName=@fullname");
                // A missing Sysrow row is not an error; the defaults of 1 remain.
                if (currency == null && !string.IsNullOrEmpty(CurrencyName)) return string.Format("【{0}】币种在系统中不存在，不能导入！", CurrencyName);
                if (currency != null)
                {
                    CurrencyID = currency.GetValue<int>("cid", 1);
                    CurrencyRate = currency.GetValue<decimal>("rate", 1);
                    // A stored rate of 0 becomes 1 and so counts as standard money; a rate of 6.5
                    // gives IsStandardMoney false.
                    if (CurrencyRate == 0) CurrencyRate = 1;
                    IsStandardMoney = CurrencyRate == 1;
                }
            }
            return error;
        }

        /// <summary>金额按两位小数取位</summary>
        public void FormatNumberProcess()
        {
            TotalMoney = NumericalProcessAction.totalRound(TotalMoney);
            NTotalMoney = NumericalProcessAction.totalRound(NTotalMoney);
            // The sentinel is cleared before rounding, because 3.14 already has two decimals and
            // would otherwise remain as a real amount.
            if (NCompleteTotal == DefaultNumberValue.PI) NCompleteTotal = 0;
            NCompleteTotal = NumericalProcessAction.totalRound(NCompleteTotal);
            CompleteTotal = NumericalProcessAction.totalRound(CompleteTotal);
        }
    }

    /// <summary>
    /// 导入单据的一行明细：数量、含税单价与金额，及发票
    /// </summary>
    public class BaseBillDetail
    {
        public decimal Qty, CompleteQty;
        public decimal OriginalCurrencyTaxPrice, OriginalCurrencyTaxTotal, TaxTotal;
        public decimal InvoiceMoney, NInvoiceMoney;
    }

    /// <summary>
    /// 导入单据的索引：以 Gp_InsertBillIndex 保存，返回新单据的内码
    /// </summary>
    public class BaseBillIndexModel
    {
        public DbHelper dbHelper;
        public string BillCode, BillDate, StypeId, DealBtypeId, BtypeId, EtypeId, DTypeId, Explain, Comment, AtypeId1, AtypeId, Checke;
        public int Cid, BillType, AlertDay;
        public decimal Rate, TotalMoney, NTotalMoney, TotalInMoney, NTotalInMoney, CompleteTotal, NCompleteTotal;
        public bool IsIni;

        /// <summary>保存单据索引：成功时 billNumberID 为新单据的内码，返回空串；否则返回原因</summary>
        public string Save(out int billNumberID)
        {
            dbHelper.AddParameter("@BillDate", BillDate);
            dbHelper.AddParameter("@BillCode", BillCode);
            dbHelper.AddParameter("@BillType", BillType);
            dbHelper.AddParameter("@STypeId", StypeId);
            dbHelper.AddParameter("@DTypeID", DTypeId);
            dbHelper.AddParameter("@ETypeID", EtypeId);
            dbHelper.AddParameter("@BTypeId", BtypeId);
            dbHelper.AddParameter("@DealBTypeID", DealBtypeId);
            dbHelper.AddParameter("@Cid", Cid);
            dbHelper.AddParameter("@Rate", Rate);
            dbHelper.AddParameter("@TotalMoney", TotalMoney);
            dbHelper.AddParameter("@NTotalMoney", NTotalMoney);
            dbHelper.AddParameter("@TotalInMoney", TotalInMoney);
            dbHelper.AddParameter("@NTotalInMoney", NTotalInMoney);
            dbHelper.AddParameter("@CompleteTotal", CompleteTotal);
            dbHelper.AddParameter("@NCompleteTotal", NCompleteTotal);
            dbHelper.AddParameter("@ATypeId", AtypeId ?? string.Empty);
            dbHelper.AddParameter("@ATypeId1", AtypeId1 ?? string.Empty);
            dbHelper.AddParameter("@AlertDay", AlertDay);
            dbHelper.AddParameter("@Comment", Comment ?? string.Empty);
            dbHelper.AddParameter("@Explain", Explain ?? string.Empty);
            // Maker and Checke are both taken from the Checke field, so the same operator is
            // recorded in both roles.
            dbHelper.AddParameter("@Maker", Checke);
            dbHelper.AddParameter("@Checke", Checke);
            // The bool is sent as 1 or 0, and Draft is fixed at 0.
            dbHelper.AddParameter("@IsIni", IsIni ? 1 : 0);
            dbHelper.AddParameter("@Draft", 0);
            // A positive return value is the new bill's internal number; -9 means the code already
            // exists, and any other value is shown in the message.
            billNumberID = dbHelper.ExecuteReturnValueProcedure("Gp_InsertBillIndex");
            if (billNumberID > 0) return string.Empty;
            return billNumberID == -9 ? string.Format("系统数据库中已经存在与 [ {0} ] 相同编号的单据，不允许保存！", BillCode)
                : string.Format("创建单据索引失败，请确认后重试！ {0}", billNumberID);
        }
    }
}
