/*
 * Exposes one web method that reads a saved query scheme for the current operator through
 * Gp_LoadSaveAsScheme and returns it as a field-to-value map.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.SelectScheme
{
    /// <summary>
    /// 查询方案（另存为方案）：操作员为某报表（reportname）存下的查询条件
    /// </summary>
    public class SaveAsSchemeService : PageService
    {
        /// <summary>
        /// 读出方案的查询条件（字段名小写 → 值）：schemeid 为 0 且 isdefault 为 1 时取该报表的默认方案；没有方案时为空
        /// </summary>
        [WebMethod]
        public IHashObject LoadDatasource(IHashObject param)
        {
            IHashObject result = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                // The request values pass through unchanged, so the procedure decides which scheme
                // is read: a given ID or the default.
                dbHelper.AddParameter("@ReportName", param["reportname"]);
                dbHelper.AddParameter("@SchemeID", param["schemeid"]);
                dbHelper.AddParameter("@IsDefault", param["isdefault"]);
                dbHelper.AddParameter("@InputType", param["inputtype"]);
                foreach (DataRow row in dbHelper.ExecuteProcedure("Gp_LoadSaveAsScheme").Rows)
                {
                    // Field names are lowercased, so two rows whose names differ only in case
                    // leave the later value; values keep their database type.
                    result[Convert.ToString(row["fieldname"]).ToLower()] = row["fieldvalue"];
                }
            }
            return result;
        }
    }
}
