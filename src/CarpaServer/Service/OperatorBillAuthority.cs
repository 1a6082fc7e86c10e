/*
 * Loads an operator's permissions for one bill type or report from stored procedures and answers
 * visibility questions from them. OperatorBillAuthority reads the column rules once, in its
 * constructor, into two sets, and CanShow and CanReadonly then only look them up.
 * OperatorBillHeadAuthority instead queries on every GetHiddenList call and uses the session's
 * current user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 操作员对一种单据（或报表）各列的权限：哪些列不可见、哪些列只读，由 Gp_GetOperatorBillAuthority 按操作员与单据给出
    /// </summary>
    public class OperatorBillAuthority
    {
        /// <summary>
        /// Holds columns with canshow = 0. A column missing from both sets is visible and editable.
        /// The comparer treats "Qty" and "qty" as the same column.
        /// </summary>
        private readonly HashSet<string> hidden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> readOnly = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <param name="operatorId">操作员</param>
        /// <param name="billType">单据类型或报表名</param>
        public OperatorBillAuthority(string operatorId, string billType)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@operatorid", operatorId);
                dbHelper.AddParameter("@billtype", billType);
                foreach (DataRow row in dbHelper.ExecuteProcedure("Gp_GetOperatorBillAuthority").Rows)
                {
                    // Trimmed so that names padded by a fixed-width column still match lookups.
                    string field = row["fieldname"].ToString().Trim();
                    // Only 0 hides a column and only 1 makes it read-only. The two flags are read
                    // separately, so one field can be both hidden and read-only.
                    if (Convert.ToInt32(row["canshow"]) == 0) hidden.Add(field);
                    if (Convert.ToInt32(row["canreadonly"]) == 1) readOnly.Add(field);
                }
            }
        }

        /// <summary>该列是否可见</summary>
        public bool CanShow(string field)
        {
            return !hidden.Contains(field);
        }

        /// <summary>该列是否只读</summary>
        public bool CanReadonly(string field)
        {
            return readOnly.Contains(field);
        }
    }
}

namespace CarpaServer.Service
{
    /// <summary>
    /// 操作员对一种单据表头各项的权限：Gp_GetOperatorBillHeadAuthority 按操作员与单据给出表头各项是否可见
    /// </summary>
    public class OperatorBillHeadAuthority
    {
        /// <summary>当前操作员在该单据上不可见的表头项（各行的 fieldname）</summary>
        public IHashObjectList GetHiddenList(string billType)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                dbHelper.AddParameter("@billtype", billType);
                IHashObjectList hidden = new HashObjectList();
                // A missing canshow counts as 1, so only rows explicitly set to 0 are kept. The
                // whole row is returned, not just its fieldname.
                foreach (IHashObject row in dbHelper.ProcedureSelect("Gp_GetOperatorBillHeadAuthority"))
                    if (row.GetValue<int>("canshow", 1) == 0) hidden.Add(row);
                return hidden;
            }
        }
    }
}
