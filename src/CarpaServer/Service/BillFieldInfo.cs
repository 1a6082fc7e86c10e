/*
 * Builds per-bill-type lookup tables of column rows read from the database. BillFieldTable runs
 * the stored procedure Web_GetBillFieldInfo and groups its rows by billtype into a Hashtable,
 * marking every row checked and readonly. GetReportField reads BillHeadControlField and groups the
 * rows into a Dictionary, taking checked from isshow. Each call opens and disposes its own
 * DbHelper and builds a new table, so nothing is cached between calls. Rows without a billtype
 * value are grouped under the empty-string key.
 */
using System.Collections;
using System.Collections.Generic;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 单据各列：单据权限设置的可选项
    /// </summary>
    public static class BillFieldInfo
    {
        /// <summary>单据类型 → 其各列（field、name，checked 与 readonly 初为 true：可见、可改），取自 Web_GetBillFieldInfo</summary>
        public static Hashtable BillFieldTable
        {
            // Each get runs the procedure again and returns a new Hashtable, so changes a caller
            // makes to one result are not seen by the next caller.
            get
            {
                Hashtable table = new Hashtable();
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    foreach (IHashObject row in dbHelper.ProcedureSelect("Web_GetBillFieldInfo"))
                    {
                        string billType = row.GetValue<string>("billtype", string.Empty);
                        // The as-cast gives null for a bill type not seen yet, which starts a new
                        // list for it; within a list, rows keep the order the procedure returned.
                        IHashObjectList fields = table[billType] as IHashObjectList;
                        if (fields == null) table[billType] = fields = new HashObjectList();
                        // These flags are set on every row whatever the procedure returns, so
                        // every column starts as selected and read-only.
                        row["checked"] = true;
                        row["readonly"] = true;
                        fields.Add(row);
                    }
                }
                return table;
            }
        }
    }
}

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 单据表头各项的显示设置（BillHeadControlField）
    /// </summary>
    public static class BillHeadControlHelper
    {
        /// <summary>单据类型 → 其表头各项（各列，checked 为是否显示）</summary>
        public static Dictionary<string, IHashObjectList> GetReportField()
        {
            Dictionary<string, IHashObjectList> fields = new Dictionary<string, IHashObjectList>();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Ordering by BillType, then ID, keeps each bill type's list in ID order.
                foreach (IHashObject row in dbHelper.Select("SELECT * FROM BillHeadControlField ORDER BY BillType,ID"))
                {
                    string billType = row.GetValue<string>("billtype", string.Empty);
                    if (!fields.ContainsKey(billType)) fields[billType] = new HashObjectList();
                    // A missing isshow counts as 1, so checked is true; any other value gives
                    // false, e.g. isshow 0 gives checked false and isshow 2 also gives false.
                    row["checked"] = row.GetValue<int>("isshow", 1) == 1;
                    fields[billType].Add(row);
                }
            }
            return fields;
        }
    }
}
