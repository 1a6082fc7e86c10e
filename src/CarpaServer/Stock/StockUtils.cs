/*
 * Provides shared stock helpers: it formats base-unit quantities as large plus base units and
 * reads opening stock, operator configurations and counts of managed base records from the
 * database. Translate does all unit formatting; Translating, convertMethod and GetQtyAssistant
 * only forward to it. Every opening-stock method ends in GetPreDateRow, which binds the same six
 * parameters to whichever procedure it is given and returns the first row or null. GetPreDateValue
 * then picks qty or total and turns a missing value into 0.
 */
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
            // A rate of 1 or less, or no large unit, leaves the plain quantity. The format drops
            // trailing zeros, so 3.50 prints as 3.5.
            if (rate <= 1 || string.IsNullOrEmpty(unit)) return qty.ToString("0.########") + baseUnit;
            string sign = qty < 0 ? "-" : string.Empty;
            // Working on the absolute value and adding the sign once keeps -25 at rate 12 as "-"
            // followed by 2 large units and 1 base unit, instead of flooring toward -3.
            decimal units = Math.Floor(Math.Abs(qty) / rate);
            decimal rest = Math.Abs(qty) - units * rate;
            string text = units > 0 ? units.ToString("0") + unit : string.Empty;
            // The base part is written when something remains or when there is no whole large
            // unit. At rate 12, 24 gives only 2 large units, 0 gives 0 base units, and 12.5 gives
            // 1 large unit and 0.5 base units.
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
            // Rows with children (sonnum > 0) get an empty string instead of a quantity.
            return sonnum > 0 ? string.Empty : Translate(qty, unitRate1, unit1, unit2);
        }

        /// <summary>该基本信息（ptype、stock……表）的这一项是否有下级</summary>
        public static bool CheckBaseIsParent(string baseType, string typeId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@typeid", typeId);
                // A table name can't be a parameter, so it is bracket-quoted with any "]" doubled.
                // When no row matches, the result is null and the method returns false.
                object sonnum = dbHelper.ExecuteScalerSQL("SELECT sonnum FROM [" + baseType.Replace("]", "]]") + "] WHERE typeid = @typeid");
                return sonnum != null && Convert.ToInt32(sonnum) > 0;
            }
        }

        /// <summary>实物库存的期初数量（iniqty），按页面的查询条件</summary>
        public static IHashObject GetPhysicalInventoryIniQty(IHashObject pageParams)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Puts the current user's ID into the caller's pageParams as operatorid, so the
                // hash passed in is changed.
                pageParams.CheckSetValue("operatorid", UserInfo.UserID);
                IHashObject result = new HashObject();
                System.Data.DataTable table = dbHelper.ExecuteProcedure("Web_GetPhysicalInventoryIniQty", pageParams);
                // Takes the first column of the first row. An empty result gives 0.
                result["iniqty"] = table.Rows.Count > 0 ? table.Rows[0][0] : 0;
                return result;
            }
        }
        /// <summary>期初（startDate 之前）的库存数量与金额（qty、total），由 Web_GetPreDateQtyAndTotal 按商品、仓库、职员、分支机构给出；没有时为 null</summary>
        public static System.Data.DataRow GetPreDateQtyAndTotal(string startDate, string ptypeId, string ktypeId, string etypeId, string stypeId)
        {
            return GetPreDateRow("Web_GetPreDateQtyAndTotal", startDate, UserInfo.UserID, ptypeId, ktypeId, etypeId, stypeId);
        }

        /// <summary>期初的库存数量（kind 为 0）或金额（kind 为 1）</summary>
        public static decimal GetPreDateQtyOrTotal(string startDate, string operatorId, string ptypeId, string ktypeId, string etypeId, string stypeId, int kind)
        {
            return GetPreDateValue("Web_GetPreDateQtyAndTotal", startDate, operatorId, ptypeId, ktypeId, etypeId, stypeId, kind);
        }

        /// <summary>该存储过程给出的期初数量（kind 为 0）或金额（kind 为 1）；没有时为 0</summary>
        internal static decimal GetPreDateValue(string procedureName, string startDate, string operatorId, string ptypeId, string ktypeId, string etypeId, string stypeId, int kind)
        {
            System.Data.DataRow row = GetPreDateRow(procedureName, startDate, operatorId, ptypeId, ktypeId, etypeId, stypeId);
            string column = kind == 0 ? "qty" : "total";
            // kind 0 reads qty and any other value reads total. A missing row or a NULL column
            // yields 0.
            return row == null || row[column] == DBNull.Value ? 0m : Convert.ToDecimal(row[column]);
        }

        /// <summary>不分职员的期初库存数量或金额</summary>
        public static decimal GetPreDateQtyOrTotal(string startDate, string operatorId, string ptypeId, string ktypeId, string stypeId, int kind)
        {
            // Passes an empty string as the employee ID.
            return GetPreDateQtyOrTotal(startDate, operatorId, ptypeId, ktypeId, "", stypeId, kind);
        }

        /// <summary>期初的实物库存数量（qty），由 Web_GetPreDateFactStocksQtyData 给出；没有时为 null</summary>
        public static System.Data.DataRow GetPreDateFactStocksQtyData(string startDate, string ptypeId, string ktypeId, string etypeId, string stypeId)
        {
            return GetPreDateRow("Web_GetPreDateFactStocksQtyData", startDate, UserInfo.UserID, ptypeId, ktypeId, etypeId, stypeId);
        }

        /// <summary>
        /// Returns the first row of the procedure's result, or null when the result is empty. The
        /// row belongs to an in-memory DataTable, so it stays readable after the helper is
        /// disposed.
        /// </summary>
        internal static System.Data.DataRow GetPreDateRow(string procedureName, string startDate, string operatorId, string ptypeId, string ktypeId, string etypeId, string stypeId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@StartDate", startDate);
                dbHelper.AddParameter("@OperatorID", operatorId);
                dbHelper.AddParameter("@PTypeID", ptypeId);
                dbHelper.AddParameter("@KTypeID", ktypeId);
                dbHelper.AddParameter("@ETypeID", etypeId);
                dbHelper.AddParameter("@STypeID", stypeId);
                System.Data.DataTable table = dbHelper.ExecuteProcedure(procedureName);
                return table.Rows.Count > 0 ? table.Rows[0] : null;
            }
        }

        /// <summary>操作员的进销存调出报表配置（billtypes、showinstock、showoutstock、showstock、shownqty）；没有配置时为 null</summary>
        public static System.Data.DataRow GetKinOutStockConfig()
        {
            return GetOperatorRow("SELECT * FROM KinOutStockConfig WHERE OperatorID=@OperatorID");
        }

        /// <summary>操作员的库存查询配置（showBdPType）；没有配置时为 null</summary>
        public static System.Data.DataRow GetUserStockConfig()
        {
            return GetOperatorRow("SELECT * FROM UserStockConfig WHERE OperatorID=@OperatorID");
        }

        internal static System.Data.DataRow GetOperatorRow(string sql)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                System.Data.DataTable table = dbHelper.ExecuteSQL(sql);
                return table.Rows.Count > 0 ? table.Rows[0] : null;
            }
        }

        /// <summary>
        /// 操作员可管理的末级基本信息个数：baseType 为 K（仓库）、P（商品）、B（往来单位）、E（职员），
        /// 限于其管理的 publicMan 及分支机构 stypeId 之下
        /// </summary>
        public static int GetUserManBaseCount(string operatorId, string baseType, string publicMan, string stypeId)
        {
            // Any baseType other than K, P or B falls through to the employee table.
            string table = baseType == "K" ? "Stock" : baseType == "P" ? "ptype" : baseType == "B" ? "btype" : "employee";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // A null publicMan becomes empty, so LIKE '' + '%' matches every typeId.
                dbHelper.AddParameter("@PublicMan", publicMan ?? "");
                dbHelper.AddParameter("@STypeID", stypeId ?? "");
                // Counts only leaf (sonnum = 0), undeleted rows. Only the stock table gets the
                // branch filter, and an empty stypeId turns that filter off.
                string sql = "SELECT COUNT(1) FROM " + table + " WHERE typeId LIKE @PublicMan + '%' AND sonnum = 0 AND deleted = 0"
                    + (baseType == "K" ? " AND (@STypeID = '' OR STypeID LIKE @STypeID + '%')" : "");
                return Convert.ToInt32(dbHelper.ExecuteScalerSQL(sql));
            }
        }
    }
}
