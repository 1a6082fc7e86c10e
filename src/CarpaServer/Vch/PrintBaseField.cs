/*
 * Looks up one row of a base-information table for printing a voucher: the enum member's name
 * becomes the table name, so BaseType.Stock queries "SELECT * FROM Stock". The row is matched by
 * typeId, and a missing row yields an empty hash.
 */
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据打印用的基本信息
    /// </summary>
    public class PrintBaseField
    {
        public enum BaseType
        {
            /// <summary>仓库（Stock）</summary>
            Stock
        }

        /// <summary>该基本信息的一行（各列）；没有时为空的哈希</summary>
        public IHashObject GetBaseInfo(BaseType baseType, string typeId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@typeid", typeId ?? string.Empty);
                return dbHelper.SelectFirstRow("SELECT * FROM " + baseType + " WHERE typeId=@typeid") ?? new HashObject();
            }
        }
    }
}
