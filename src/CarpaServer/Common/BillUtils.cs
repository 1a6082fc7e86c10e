using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据公共方法
    /// </summary>
    public static class BillUtils
    {
        /// <summary>把一行转成以列名为键的哈希</summary>
        public static IHashObject ConvertHashFromRow(DataRow row)
        {
            HashObject hash = new HashObject();
            foreach (DataColumn column in row.Table.Columns)
                hash[column.ColumnName] = row[column];
            return hash;
        }
    }
}
