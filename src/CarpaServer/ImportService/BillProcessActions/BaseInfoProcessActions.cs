/*
 * Resolves names and codes from imported bills to IDs in the company database, with one static
 * helper per kind of data. Each helper returns null on success or a message for the row. The found
 * ID goes to an out parameter, which is empty when nothing was found. The employee and department
 * lookups share BaseInfoLookup.Find, which accepts either a user code or a full name.
 */
using Carpa.Web.Script;
using CarpaServer.ImportService.BillModel;

namespace CarpaServer.ImportService.BillProcessActions
{
    /// <summary>
    /// 导入单据的编号
    /// </summary>
    public static class BillCodeProcessAction
    {
        /// <summary>账套中已有该编号的单据时报错</summary>
        public static string BillIndexCodeRepetitionCheck(string billCode, DbHelper dbHelper)
        {
            // A null code is searched as an empty string; the message appears only when a row with
            // that exact code exists.
            dbHelper.AddParameter("@billcode", billCode ?? string.Empty);
            return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM BillIndex WHERE BillCode=@billcode") == null
                ? null : string.Format("【{0}】单据编号在系统中已经存在，不能导入！", billCode);
        }
    }

    /// <summary>
    /// 导入单据的往来科目
    /// </summary>
    public static class AcAccountProcessAction
    {
        /// <summary>费用单的往来科目：分支机构、单据类型的默认往来科目（Web_GetAtype）；启用总账而没有时报错</summary>
        public static string GetAcAccountIdExpense(string stypeId, int billType, string btypeId, int currencyId, out string acAccountId, DbHelper dbHelper, ConfigInfo configInfo)
        {
            dbHelper.AddParameter("stypeid", stypeId ?? string.Empty);
            dbHelper.AddParameter("billtypeid", billType);
            dbHelper.AddParameter("OperatorId", configInfo.UserID);
            IHashObjectList rows = dbHelper.ProcedureSelect("Web_GetAtype");
            // Only the first row's atypeid1 is used; no rows, or an empty column, give an empty
            // ID.
            acAccountId = rows.Count == 0 ? string.Empty : rows[0].GetValue<string>("atypeid1", string.Empty);
            // An empty account is an error only when the general ledger is in use; otherwise the
            // bill passes with no account.
            return string.IsNullOrEmpty(acAccountId) && configInfo.isuseacsystem ? "没有设置该单据的往来科目，不能导入！" : null;
        }
    }

    /// <summary>
    /// 导入单据的会计科目（费用、收入、支出科目与收付款账户，Ac_Items）
    /// </summary>
    public static class AcItemsProcessAtion
    {
        /// <summary>按编号（没有时按名称）找末级科目，atypeid 为其 nId</summary>
        public static string Process(string name, string stypeId, string userCode, out string atypeid, DbHelper dbHelper, ConfigInfo configInfo, AcItemType itemType)
        {
            atypeid = string.Empty;
            string caption = itemType == AcItemType.ZHItem ? "收付款账户" : "会计科目";
            // The user code wins over the name: with both given, only UserCode is searched, and
            // any message shows the code.
            string key = string.IsNullOrEmpty(userCode) ? name : userCode;
            if (string.IsNullOrEmpty(key)) return caption + "不能为空！";
            dbHelper.AddParameter("@key", key);
            IHashObject row = dbHelper.SelectFirstRow(string.IsNullOrEmpty(userCode)
                ? "SELECT nId,SonNum FROM Ac_Items WHERE FullName=@key" : "SELECT nId,SonNum FROM Ac_Items WHERE UserCode=@key");
            if (row == null) return string.Format("【{0}】{1}在系统中不存在，不能导入！", key, caption);
            // A SonNum above 0 means the item has children; only leaf items are accepted.
            if (row.GetValue<int>("sonnum", 0) > 0) return string.Format("【{0}】{1}为父节点，不能导入！", key, caption);
            atypeid = row.GetValue<string>("nid", string.Empty);
            return null;
        }
    }

    /// <summary>
    /// 导入明细的经手人
    /// </summary>
    public static class EmployeeProcessAction
    {
        public static string Process(string name, out string etypeid, DbHelper dbHelper, ConfigInfo configInfo)
        {
            return BaseInfoLookup.Find(dbHelper, "employee", "职员", name, out etypeid);
        }
    }

    /// <summary>
    /// 导入明细的部门
    /// </summary>
    public static class DepartmentProcessAction
    {
        public static string Process(string name, out string dtypeid, DbHelper dbHelper, ConfigInfo configInfo)
        {
            return BaseInfoLookup.Find(dbHelper, "Department", "部门", name, out dtypeid);
        }
    }

    internal static class BaseInfoLookup
    {
        /// <summary>按编号或全名找未删除的末级项：空时为空串；找不到或是父节点时报错</summary>
        internal static string Find(DbHelper dbHelper, string table, string caption, string name, out string typeid)
        {
            typeid = string.Empty;
            // An empty name is not an error here; callers that need a value test for it first, as
            // BaseChecker does for the branch and the trading unit.
            if (string.IsNullOrEmpty(name)) return null;
            dbHelper.AddParameter("@name", name);
            // The table name is put into the SQL text while the name goes in as a parameter. A row
            // matches by either user code or full name, and deleted rows are left out.
            IHashObject row = dbHelper.SelectFirstRow("SELECT typeId,SonNum FROM " + table + " WHERE Deleted=0 AND (UserCode=@name OR FullName=@name)");
            if (row == null) return string.Format("【{0}】{1}在系统中不存在，不能导入！", name, caption);
            if (row.GetValue<int>("sonnum", 0) > 0) return string.Format("【{0}】{1}为父节点，不能导入！", name, caption);
            typeid = row.GetValue<string>("typeid", string.Empty);
            return null;
        }
    }
}
