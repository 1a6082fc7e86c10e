/*
 * Shared database helpers for voucher pages: deciding whether the audit button shows, listing
 * currencies that are not deleted, and writing DeleteLog rows before bills are deleted. Each
 * method opens its own DbHelper and disposes it when done. Both InsertDeleteLog overloads call
 * AddOperator first, which binds the @etypeid and @ip parameters their SQL refers to from the
 * current user and request.
 */
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据页面的公共方法
    /// </summary>
    public static class VchFunctionUtils
    {
        /// <summary>
        /// 审核按钮是否显示：本门店的 buy（进货订单）或 sale（销售订单）启用了审核流程时显示
        /// </summary>
        public static bool getVisible(string type)
        {
            // Any type other than "buy" falls back to the sales-order bill type, so null or an
            // unknown string checks sales orders.
            BillType billType = type == "buy" ? BillType.BUYORDER_VCHTYPE : BillType.SALEORDER_VCHTYPE;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billtype", (int)billType);
                dbHelper.AddParameter("@stypeid", UserInfo.StypeID);
                // TOP 1 1 returns at most one row, so the result is true as soon as one enabled
                // flow exists for the current store.
                return dbHelper.Select("SELECT TOP 1 1 FROM AuditingFlowSet WHERE BillType=@billtype AND StypeID=@stypeid AND IfUse=1").Count > 0;
            }
        }

        /// <summary>
        /// 未删除的币种（CId、FullName）
        /// </summary>
        public static IHashObjectList GetAllCurrencyList()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.Select("SELECT CId,FullName FROM Ac_Currency WHERE Deleted=0");
            }
        }

        /// <summary>删除单据前记删除日志（DeleteLog）：这些单据（逗号分隔的内码）在该索引表中的编号、类型、日期，及操作员、IP、时间</summary>
        public static void InsertDeleteLog(string billIds, string indexTable)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                AddOperator(dbHelper);
                dbHelper.AddParameter("@billids", billIds ?? string.Empty);
                // @billids is split on commas by f_split inside SQL, so "3,7" logs bills 3 and 7,
                // and an empty list matches nothing. The index table name is placed into the SQL
                // text rather than bound as a parameter.
                dbHelper.ExecuteNonQuerySQL("INSERT INTO DeleteLog(BillNumberId,BillType,BillCode,BillDate,ETypeID,IP,DeleteTime) SELECT BillNumberId,BillType,BillCode,BillDate,@etypeid,@ip,GETDATE() FROM "
                    + indexTable + " WHERE BillNumberId IN (SELECT a FROM dbo.f_split(@billids,','))");
            }
        }

        /// <summary>删除一张单据前记删除日志：单据（哈希）的内码、类型、编号、日期</summary>
        public static void InsertDeleteLog(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                AddOperator(dbHelper);
                // Missing keys fall back to 0, an empty string or null instead of throwing, so a
                // sparse hash still produces a log row.
                dbHelper.AddParameter("@billnumberid", bill.GetValue<int>("billnumberid", 0));
                dbHelper.AddParameter("@billtype", bill.GetValue<int>("billtype", 0));
                dbHelper.AddParameter("@billcode", bill.GetValue<string>("billcode", string.Empty));
                dbHelper.AddParameter("@billdate", bill.GetValue<object>("billdate", null));
                dbHelper.ExecuteNonQuerySQL("INSERT INTO DeleteLog(BillNumberId,BillType,BillCode,BillDate,ETypeID,IP,DeleteTime) VALUES(@billnumberid,@billtype,@billcode,@billdate,@etypeid,@ip,GETDATE())");
            }
        }

        private static void AddOperator(DbHelper dbHelper)
        {
            HttpContext context = HttpContext.Current;
            dbHelper.AddParameter("@etypeid", UserInfo.UserID);
            // Outside a web request HttpContext.Current is null, so the IP is logged as an empty
            // string instead of failing.
            dbHelper.AddParameter("@ip", context == null ? string.Empty : context.Request.UserHostAddress ?? string.Empty);
        }
    }
}
