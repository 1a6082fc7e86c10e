using System;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 库存公共方法
    /// </summary>
    public static class StockUtils
    {
        /// <summary>
        /// 把基本单位的数量换算成“大单位+基本单位”的写法，如 25 个、换算率 12 写作“2箱1个”
        /// </summary>
        /// <param name="qty">基本单位的数量</param>
        /// <param name="rate">一个大单位合多少基本单位</param>
        /// <param name="baseUnit">基本单位</param>
        /// <param name="unit">大单位</param>
        public static string Translate(decimal qty, decimal rate, string baseUnit, string unit)
        {
            if (rate <= 1 || string.IsNullOrEmpty(unit)) return qty.ToString("0.########") + baseUnit;
            string sign = qty < 0 ? "-" : string.Empty;
            decimal units = Math.Floor(Math.Abs(qty) / rate);
            decimal rest = Math.Abs(qty) - units * rate;
            string text = units > 0 ? units.ToString("0") + unit : string.Empty;
            if (rest > 0 || units == 0) text += rest.ToString("0.########") + baseUnit;
            return sign + text;
        }

        /// <summary>同 Translate：基本单位的数量写成“大单位+基本单位”</summary>
        public static string Translating(decimal qty, decimal rate, string baseUnit, string unit)
        {
            return Translate(qty, rate, baseUnit, unit);
        }

        /// <summary>同 Translate：数量写成“大单位+基本单位”（unit1 为基本单位，unit2 为大单位）</summary>
        public static string convertMethod(decimal qty, decimal rate, string unit1, string unit2)
        {
            return Translate(qty, rate, unit1, unit2);
        }

        /// <summary>辅助数量：类（有下级）的行没有；否则按辅助单位 1 的换算率写成“大单位+基本单位”</summary>
        public static string GetQtyAssistant(decimal qty, int sonnum, string unit1, string unit2, decimal unitRate1)
        {
            return sonnum > 0 ? string.Empty : Translate(qty, unitRate1, unit1, unit2);
        }

        /// <summary>该基本信息（ptype、stock……表）的这一项是否有下级</summary>
        public static bool CheckBaseIsParent(string baseType, string typeId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@typeid", typeId);
                object sonnum = dbHelper.ExecuteScalerSQL("SELECT sonnum FROM [" + baseType.Replace("]", "]]") + "] WHERE typeid = @typeid");
                return sonnum != null && Convert.ToInt32(sonnum) > 0;
            }
        }

        /// <summary>实物库存的期初数量（iniqty），按页面的查询条件</summary>
        public static IHashObject GetPhysicalInventoryIniQty(IHashObject pageParams)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                pageParams.CheckSetValue("operatorid", UserInfo.UserID);
                IHashObject result = new HashObject();
                System.Data.DataTable table = dbHelper.ExecuteProcedure("Web_GetPhysicalInventoryIniQty", pageParams);
                result["iniqty"] = table.Rows.Count > 0 ? table.Rows[0][0] : 0;
                return result;
            }
        }
    }
}
