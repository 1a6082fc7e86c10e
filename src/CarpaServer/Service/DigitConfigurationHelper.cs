/*
 * Reads, fills in and saves the number of decimal places for each DigitType, using the lowercased
 * type name plus "digit" as the key. Filling and saving both loop over every enum value, so a new
 * DigitType gets its key without other changes.
 */
using System;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 小数位数的设置：各类数值的位数存于 SysData 的“类型名+digit”项（如 qtydigit），同 DigitConfig 所读
    /// </summary>
    public static class DigitConfigurationHelper
    {
        /// <summary>把各类数值的位数（没有设置的为默认值）放进系统设置</summary>
        public static void BildDigitConfiguration(DbHelper dbHelper, IHashObject settings)
        {
            foreach (DigitType type in System.Enum.GetValues(typeof(DigitType)))
            {
                string key = type.ToString().ToLower() + "digit";
                int digit;
                // Only keys that are missing or not an integer get the default: "2" stays, while
                // an empty value is replaced by DigitConfig.GetRountDigit for that type.
                if (!int.TryParse(Convert.ToString(settings[key]), out digit)) settings[key] = DigitConfig.GetRountDigit(type);
            }
        }

        /// <summary>保存 data 中各类数值的位数（Web_SaveConfig，存于 SysData）；isAll 时为全部操作员</summary>
        public static void SaveDigitConfiguration(DbHelper dbHelper, IHashObject data, bool isAll)
        {
            foreach (DigitType type in System.Enum.GetValues(typeof(DigitType)))
            {
                string key = type.ToString().ToLower() + "digit";
                // Types absent from data are skipped, so a partial update saves only the keys that
                // were sent.
                if (!data.ContainsKey(key)) continue;
                // The parameters are added again before each procedure call, so there is one call
                // per key.
                dbHelper.AddParameter("@szEtypeid", string.Empty);
                dbHelper.AddParameter("@ConfigName", key);
                dbHelper.AddParameter("@value", Convert.ToString(data[key]));
                dbHelper.AddParameter("@IsAll", isAll ? "1" : string.Empty);
                dbHelper.AddParameter("@flag", "1");
                dbHelper.ExecuteNonQueryProcedure("Web_SaveConfig");
            }
        }

        /// <summary>能否改位数：还没有过账的单据时可以（canchange），另给出已过账的单据数（billcount）</summary>
        public static IHashObject CheckIsChangeDigit(DbHelper dbHelper)
        {
            // Counts the bills with Draft=0; any such bill makes canchange false.
            int count = dbHelper.ExecuteIntSQL("SELECT COUNT(1) FROM BillIndex WHERE Draft=0");
            HashObject result = new HashObject();
            result["canchange"] = count == 0;
            result["billcount"] = count;
            return result;
        }
    }
}
