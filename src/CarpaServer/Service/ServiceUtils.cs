/*
 * Provides small lookups shared by page services. GetColumnCaption turns a base table name into a
 * column heading: it queries ac_items only for accounts and otherwise uses a fixed
 * case-insensitive map. GetIniSflag asks Gp_GetIniSflag whether an opening flag is set.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 页面服务共用的方法：搬移资料的列标题、期初标记
    /// </summary>
    public static class ServiceUtils
    {
        private static readonly Dictionary<string, string> captions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ptype", "商品" }, { "btype", "往来单位" }, { "employee", "职员" }, { "stock", "仓库" },
            { "department", "部门" }, { "areatype", "地区" }, { "stype", "分支机构" },
            { "QP_RepairAutoInfo", "车辆" }, { "QP_RepairAutoType", "车型" }, { "QP_RepairItems", "维修项目" }, { "QP_RepairSetMeal", "套餐" }
        };

        /// <summary>
        /// 根据数据库名和ＰＡＲＩＤ获得列标题：会计科目取 PARID 所在一级科目的名称，其它按资料表名
        /// </summary>
        public static string GetColumnCaption(string dbName, string parId)
        {
            if (string.Equals(dbName, "ac_items", StringComparison.OrdinalIgnoreCase))
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    // Only the first five characters of parId are used, so "0010203" looks up
                    // "00102". IDs of five characters or fewer pass unchanged.
                    dbHelper.AddParameter("@ParID", parId.Length > 5 ? parId.Substring(0, 5) : parId);
                    object name = dbHelper.ExecuteScalerSQL("SELECT FullName FROM ac_items WHERE ntypeId=@ParID");
                    // When no account matches, the generic caption is returned instead of an empty
                    // one.
                    return name == null || name == DBNull.Value ? "科目" : name.ToString().Trim();
                }
            }
            string caption;
            // Names not in the map give an empty string.
            return captions.TryGetValue(dbName, out caption) ? caption : string.Empty;
        }

        /// <summary>
        /// 该类型（分支机构或科目）的期初标记是否已置：由 Gp_GetIniSflag 给出
        /// </summary>
        public static bool GetIniSflag(string typeId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@TypeID", typeId);
                object flag = dbHelper.ExecuteScalerProcedure("Gp_GetIniSflag");
                // A missing or NULL result counts as not set, and any nonzero number counts as
                // set.
                return flag != null && flag != DBNull.Value && Convert.ToInt32(flag) != 0;
            }
        }
    }
}
