using System;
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

        #region 单据编号

        /// <summary>该单据类型按编号规则（含职员、仓库、部门）自动编号：Userconfig 的 autobillcode+单据类型 项为 1</summary>
        public static bool IfAutoBillCode(DbHelper dbHelper, int billType)
        {
            dbHelper.AddParameter("@configname", "autobillcode" + billType);
            object value = dbHelper.ExecuteScalerSQL("SELECT Value FROM Userconfig WHERE ConfigName=@configname");
            return Convert.ToString(value) == "1";
        }

        /// <summary>按日期流水生成单据编号（Gp_GetBillCode）</summary>
        public static string GetBillCode(DbHelper dbHelper, int billType, string month, string day, string billFlag, string billDate, string stypeId, string billNumberId)
        {
            return GetBillCode(dbHelper, billType, month, day, string.Empty, string.Empty, billFlag, billDate, stypeId, billNumberId);
        }

        /// <summary>按编号规则生成单据编号（Gp_GetBillCode），规则中可含经手人、仓库、部门</summary>
        public static string GetBillCodeX(DbHelper dbHelper, int billType, string eFullName, string kFullName, string dFullName, string billFlag, string billDate, string stypeId, string billNumberId)
        {
            return GetBillCode(dbHelper, billType, eFullName, kFullName, dFullName, eFullName, billFlag, billDate, stypeId, billNumberId);
        }

        private static string GetBillCode(DbHelper dbHelper, int billType, string month, string day, string dFullName, string ceFullName, string billFlag, string billDate, string stypeId, string billNumberId)
        {
            dbHelper.AddOutputParameter("@BCode", string.Empty);
            dbHelper.AddParameter("@BType", billType);
            dbHelper.AddParameter("@MONTH", month);
            dbHelper.AddParameter("@DAY", day);
            dbHelper.AddParameter("@BillDate", billDate);
            dbHelper.AddParameter("@BillFlag", billFlag);
            dbHelper.AddParameter("@STypeid", stypeId);
            dbHelper.AddParameter("@DFullName", dFullName);
            dbHelper.AddParameter("@CEFullName", ceFullName);
            dbHelper.AddParameter("@BillNumberId", billNumberId);
            dbHelper.ExecuteNonQueryProcedure("Gp_GetBillCode");
            return dbHelper.OutputParameters["@BCode"] as string ?? string.Empty;
        }

        #endregion

        #region 单据的表头信息

        /// <summary>单据的往来科目（物资属性）：没有时取分支机构、单据类型的默认值（Web_GetAtype），写入 atypeid1、atypeid1name</summary>
        public static void GetAtypeId1(IHashObject bill)
        {
            if (!string.IsNullOrEmpty(bill.GetValue<string>("atypeid1", string.Empty))) return;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("stypeid", bill.GetValue<string>("stypeid", string.Empty));
                dbHelper.AddParameter("billtypeid", bill.GetValue<int>("billtype", 0));
                dbHelper.AddParameter("OperatorId", UserInfo.UserID);
                IHashObjectList rows = dbHelper.ProcedureSelect("Web_GetAtype");
                bill["atypeid1"] = rows.Count == 0 ? string.Empty : rows[0].GetValue<string>("atypeid1", string.Empty);
                bill["atypeid1name"] = rows.Count == 0 ? string.Empty : rows[0].GetValue<string>("atypeid1name", string.Empty);
            }
        }

        /// <summary>新单带出操作员的分支机构：启用分支机构且操作员属于某分支机构</summary>
        public static bool GetManSty()
        {
            return SysData.IfSType && !string.IsNullOrEmpty(UserInfo.StypeID);
        }

        /// <summary>单据有附件（BillAttachFiles）</summary>
        public static bool BillIsIncludeFile(string billNumberId, int billType)
        {
            int id;
            if (!int.TryParse(billNumberId, out id) || id <= 0) return false;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", id);
                dbHelper.AddParameter("@billtype", billType);
                return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM BillAttachFiles WHERE BillNumberID=@billnumberid AND BillType=@billtype") != null;
            }
        }

        /// <summary>单据已结算的金额（BillIndex 的 CompleteTotal）；新单为 0</summary>
        public static decimal Billincompletetotal(string billNumberId, string billType)
        {
            int id;
            if (!int.TryParse(billNumberId, out id) || id <= 0) return 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", id);
                dbHelper.AddParameter("@billtype", billType);
                object total = dbHelper.ExecuteScalerSQL("SELECT CompleteTotal FROM BillIndex WHERE BillNumberId=@billnumberid AND BillType=@billtype");
                return total == null || total is DBNull ? 0 : Convert.ToDecimal(total);
            }
        }

        #endregion
    }
}
