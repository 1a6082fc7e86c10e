/*
 * Builds the settings dictionary that bill pages use for their grids, and reads a yes/no setting
 * from it. Every Userconfig row becomes a name-value pair, and the costing method from SysData is
 * added under the name costing.
 */
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据页面的控件设置
    /// </summary>
    public static class BillControlUtils
    {
        /// <summary>单据表格的设置：Userconfig 的各项（项名 → 值），另加 SysData 的成本计算方式 costing</summary>
        public static HashObject GetGridConfig()
        {
            HashObject config = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Names and values are trimmed, so a name stored with trailing spaces still
                // matches a lookup. A later row with the same trimmed name overwrites an earlier
                // one.
                foreach (DataRow row in dbHelper.ExecuteSQL("SELECT ConfigName, Value FROM Userconfig").Rows)
                    config[row[0].ToString().Trim()] = row[1].ToString().Trim();
            }
            // This is set after the loop, so it overrides any Userconfig row that is also named
            // costing.
            config["costing"] = SysData.Costing.ToString();
            return config;
        }

        /// <summary>设置中该项等于 trueValue；没有该项时为 defaultValue</summary>
        public static bool GetGridConfigBool(HashObject config, string name, string trueValue, bool defaultValue)
        {
            // The comparison is exact and case-sensitive. With trueValue "1", a stored "1" gives
            // true and "0" or "true" gives false. A name that is not present gives defaultValue.
            return config.ContainsKey(name) ? config.GetValue<string>(name) == trueValue : defaultValue;
        }
    }
}
