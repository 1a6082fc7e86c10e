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

        /// <summary>
        /// 按编号或名称查一条基本信息（Web_QueryBaseInfo）：type 为 1 职员、2 客户、3 供应商、4 仓库、14 商品；没有时为 null
        /// </summary>
        public static IHashObject QueryBaseInfo(string type, string usercodeOrfullname)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@type", type);
                dbHelper.AddParameter("@usercodeOrfullname", usercodeOrfullname);
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                IHashObjectList rows = dbHelper.ProcedureSelect("Web_QueryBaseInfo");
                return rows.Count == 0 ? null : rows[0];
            }
        }
    }
}
