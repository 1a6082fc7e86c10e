/*
 * Shared application helpers: configuration values, database helper factories, default dates, LIKE
 * escaping, number formatting, base-info lookups and error checks. The three configuration fields
 * are read once, when the class is first used, and become empty strings when missing. Connections
 * for the current account set follow UserInfo, while CreateMasterDbHelper uses the fixed
 * connection string from configuration.
 */
using System;
using System.Configuration;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer
{
    /// <summary>
    /// 应用公共方法
    /// </summary>
    public static class AppUtils
    {
        /// <summary>产品名称（V1、V3、A8、QP……），取自配置</summary>
        public static string productName = ConfigurationManager.AppSettings["productName"] ?? string.Empty;

        /// <summary>QP 产品的版本，取自配置</summary>
        public static string QPVer = ConfigurationManager.AppSettings["QPVer"] ?? string.Empty;

        /// <summary>当前的产品版本（如 A8_Jc），取自配置</summary>
        public static string CruVer = ConfigurationManager.AppSettings["CruVer"] ?? string.Empty;

        /// <summary>当前账套数据库的连接串</summary>
        public static string ConnectionString
        {
            // Read from UserInfo on every access, so it follows whichever account set the current
            // user is logged into.
            get { return UserInfo.ConnectionString; }
        }

        /// <summary>以当前账套的连接串建数据库助手</summary>
        public static DbHelper CreateDbHelper()
        {
            // The caller owns the returned helper; each caller in this class wraps it in using.
            return new DbHelper(UserInfo.ConnectionString);
        }

        /// <summary>连到数据库服务器（配置的 ConnectionString，不随会话的账套）：在其上以 [库名].dbo.表 访问各账套</summary>
        public static DbHelper CreateMasterDbHelper()
        {
            return new DbHelper(ConfigurationManager.AppSettings["ConnectionString"]);
        }

        /// <summary>连到同一服务器上的另一个账套数据库</summary>
        public static DbHelper CreateDbHelper(string database)
        {
            // The connection string for the named database comes from PosLoginService.
            return new DbHelper(CarpaServer.Pos.PosLoginService.GetConnectionString(database));
        }

        /// <summary>系统设置改动后清空其缓存（SysData 与 Userconfig）</summary>
        public static void ClearSystemSettingCache()
        {
            // SysData's caches are cleared before UserConfig's.
            SysData.InvalidateAllCache();
            UserConfig.InvalidateCache();
        }

        /// <summary>文本的 MD5（同 Md5Encrypt），如操作员密码的存法</summary>
        public static string GetMd5(string text)
        {
            return Md5Encrypt(text);
        }

        /// <summary>登录的操作员</summary>
        public static LoginUserInfo LoginUserInfo
        {
            // Every read builds a new LoginUserInfo, so changes made to one instance are not kept.
            get { return new LoginUserInfo(); }
        }

        /// <summary>当前日期（yyyy-MM-dd）</summary>
        public static string GetCruDate()
        {
            // Uses the server's local date.
            return DateTime.Today.ToString("yyyy-MM-dd");
        }

        /// <summary>查询的默认起始日期：系统启用日期，未设时为当前日期</summary>
        public static string CheckSysStartDate()
        {
            return string.IsNullOrEmpty(SysData.SysStartDate) ? GetCruDate() : SysData.SysStartDate;
        }

        /// <summary>查询的默认起始日期：月结日期，未月结时同 CheckSysStartDate</summary>
        public static string CheckMonthProcDate()
        {
            // Falls back twice: the month-end date if set, then the start date, then today.
            return string.IsNullOrEmpty(SysData.MonthProcDate) ? CheckSysStartDate() : SysData.MonthProcDate;
        }

        /// <summary>参数中没有该项或为空时设为默认值</summary>
        public static void setDefaultValue(IHashObject parameters, string key, object defaultValue)
        {
            parameters.setDefaultValue(key, defaultValue);
        }

        /// <summary>两端模糊匹配的 LIKE 串：%值%，值中的通配符转义</summary>
        public static string GetDoubleLikeStr(object value)
        {
            return "%" + GetLikeValue(value) + "%";
        }

        /// <summary>值中的 LIKE 通配符转义</summary>
        public static string GetLikeValue(object value)
        {
            // "[" must be escaped first. "50%" becomes "50[%]", and escaping "[" afterwards would
            // turn that into "50[[]%]". A null value becomes an empty string.
            return Convert.ToString(value).Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        /// <summary>产品是否为 A8</summary>
        public static bool IsA8Version()
        {
            // ToUpper makes the match ignore case, so "a8" also counts. An empty productName
            // matches neither version.
            return productName.ToUpper() == "A8";
        }

        /// <summary>产品是否为 V1</summary>
        public static bool IsV1Version()
        {
            return productName.ToUpper() == "V1";
        }

        /// <summary>数值保留 digits 位小数，去掉末尾的 0；空值为 0</summary>
        public static string FormatNumberZero(object value, int digits)
        {
            // null, DBNull and an empty string become 0. Any other text that is not a number
            // throws FormatException.
            decimal number = value == null || value is DBNull || Convert.ToString(value) == string.Empty ? 0 : Convert.ToDecimal(value);
            // With digits 2, 1.505 becomes "1.51", 1.50 becomes "1.5" and 2.00 becomes "2".
            return Math.Round(number, digits, MidpointRounding.AwayFromZero).ToString("0." + new string('#', digits));
        }

        /// <summary>数量保留 digits 位小数，去掉末尾的 0</summary>
        public static string FormatNumberZeroQty(object value, int digits)
        {
            return FormatNumberZero(value, digits);
        }

        /// <summary>基本信息（ptype、stype、stock……表）中该编号的全名</summary>
        public static string GetBaseFullName(string baseType, string typeId)
        {
            using (DbHelper dbHelper = CreateDbHelper())
            {
                dbHelper.AddParameter("@typeid", typeId);
                // A table name cannot be a parameter, so it is bracketed with any "]" doubled to
                // keep it a single identifier. A missing row gives an empty string.
                object fullName = dbHelper.ExecuteScalerSQL("SELECT FullName FROM [" + baseType.Replace("]", "]]") + "] WHERE typeid = @typeid");
                return fullName == null ? string.Empty : fullName.ToString();
            }
        }

        /// <summary>
        /// 往来单位的类别：客户、供应商不分开时为 "3"（全部），否则采购（"cg"）为 "2"（供应商），其他为 "1"（客户）
        /// </summary>
        public static string GetBtypeAll(string businessType)
        {
            // With customers and suppliers kept apart, "cg" gives "2" and any other value gives
            // "1".
            return UserConfig.BtypeAll ? "3" : businessType == "cg" ? "2" : "1";
        }

        /// <summary>四舍五入到 digits 位小数</summary>
        public static decimal Round(decimal value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>以逗号分隔的列表中是否有该值</summary>
        public static bool CheckExists(string value, string list)
        {
            // The arguments are passed to ListContains in the opposite order.
            return ListContains(list, value);
        }

        /// <summary>字符串的 MD5（32 位小写十六进制）</summary>
        public static string Md5Encrypt(string text)
        {
            // Hashes the UTF-8 bytes and joins the hex pairs without dashes, giving 32 lowercase
            // characters.
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty).ToLower();
        }

        /// <summary>往来单位的下级个数（btype 表的 sonnum）</summary>
        public static int GetSonnumbyTypeId(string typeId)
        {
            using (DbHelper dbHelper = CreateDbHelper())
            {
                dbHelper.AddParameter("@typeid", typeId);
                object sonnum = dbHelper.ExecuteScalerSQL("SELECT sonnum FROM btype WHERE typeid = @typeid");
                // No matching row yields 0.
                return sonnum == null ? 0 : Convert.ToInt32(sonnum);
            }
        }

        /// <summary>所选基本信息（employee、stock……表）中该编号的全名</summary>
        public static string GetUserSelectNameFromId(string typeId, string baseType)
        {
            // Differs from GetBaseFullName only in argument order.
            return GetBaseFullName(baseType, typeId);
        }

        /// <summary>以逗号分隔的列表中是否有该值</summary>
        public static bool ListContains(string list, string value)
        {
            // Matching is exact and untrimmed: the list "1, 2" does not contain "2", because its
            // second item is " 2".
            return Array.IndexOf(list.Split(','), value) >= 0;
        }

        /// <summary>字符串左边的 length 个字符</summary>
        public static string Left(string value, int length)
        {
            // A length larger than the string returns the whole string.
            return value.Length <= length ? value : value.Substring(0, length);
        }

        /// <summary>单据类型列表（BillName 表中本产品与所启用功能的单据，加期初、期末），同往来账余额查询</summary>
        public static IHashObjectList GetBillTypeList()
        {
            return CarpaServer.Account.ArApAuditAccountDetail_ptypeService.GetBillTypeList();
        }

        /// <summary>产品的版本号：SysData 的 edition 项</summary>
        public static string GetEdition()
        {
            return SysData.GetValue("edition");
        }

        /// <summary>本版本能否使用序列号：SysData 的 serialversion 项为 1</summary>
        public static bool CheckCanSerial()
        {
            // Only the exact text "1" counts; "true" or " 1" does not.
            return SysData.GetValue("serialversion") == "1";
        }

        /// <summary>写一条日志</summary>
        public static void writeLogInfo(string message)
        {
            Carpa.Logging.Log.Info(message);
        }

        /// <summary>默认账套数据库（模拟登录时设为所登录账套的数据库）</summary>
        public static string DefaultDatabase { get; set; }

        /// <summary>站点配置 appSettings 中该项的值；没有时为 null</summary>
        public static string GetWebConfigKeyValue(string key)
        {
            // Unlike the three configuration fields above, this reads configuration on every call.
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// 单据类型的信息：账套 BillName 表中该单据类型的 Info{infoType} 列，以逗号分段，取第 index 段（从 1 起）；没有时为空串。
        /// 如 (billtype, 2, 1) 为单据编号的前缀，(billtype, 2, 4) 为单据的往来单位类型（B1 客户、B2 供应商）
        /// </summary>
        public static string CheckBillInfo(int billType, int infoType, int index)
        {
            using (DbHelper dbHelper = CreateDbHelper())
            {
                dbHelper.AddParameter("@billtype", billType);
                // infoType is an int, so only digits enter the column name; 2 reads Info2.
                object info = dbHelper.ExecuteScalerSQL(string.Format("SELECT Info{0} FROM BillName WHERE BillType=@billtype", infoType));
                string[] parts = info == null || info is DBNull ? new string[0] : info.ToString().Split(',');
                // index counts from 1, and each part is trimmed. For "A, B,C", index 2 gives "B",
                // while 0 or 4 gives an empty string. A missing row or NULL also gives an empty
                // string.
                return index >= 1 && index <= parts.Length ? parts[index - 1].Trim() : string.Empty;
            }
        }

        /// <summary>自定义列的值转成保存的文本：空值为空串，日期为 yyyy-MM-dd HH:mm:ss，真假为 1/0</summary>
        public static object CustormConvert(string key, object value)
        {
            // Values of other types, such as numbers and strings, pass through unchanged.
            if (value == null || value is DBNull) return string.Empty;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            if (value is bool) return (bool)value ? "1" : "0";
            return value;
        }

        /// <summary>条件成立时以该提示中止操作</summary>
        public static void CheckError(bool condition, string message)
        {
            // Throws a plain Exception carrying the message, which stops the calling operation.
            if (condition) throw new Exception(message);
        }

        /// <summary>条件成立时以格式化的提示中止操作</summary>
        public static void CheckError(bool condition, string format, params object[] args)
        {
            // string.Format runs even when the condition is false, so a malformed format string
            // throws either way.
            CheckError(condition, string.Format(format, args));
        }
    }
}
