/*
 * Loads voucher export rows from Web_QueryAcVoucherExport and reshapes them for display. The whole
 * parameter set, with the current operator id added, goes to the procedure. Each voucher's header
 * fields then appear only on its first row, and zero debit or credit totals are blanked. Any
 * failure is reported as a single message asking the user to narrow the selection.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.AC
{
    /// <summary>
    /// VoucherExport 的数据源。
    /// </summary>
    [Serializable]
    public class VoucherExportDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数，包括初始化控件数据源等初始化事项
        /// </summary>
        /// <param name="pageParams">传入此数据源的页面信息</param>
        public VoucherExportDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        /// <summary>
        /// 取数逻辑，缺省的情况下将整个表复制到数据集中，默认实现适合一般控件的数据源查询，复杂应用（例如查询中旧的查询参数会影响到新的查询条件）的数据源最好自行执行查询取数
        /// </summary>
        /// <param name="dbHelper">数据库助手，用于执行查询。不要主动调用AddParameter方法清除queryParams赋予的各种参数</param>
        /// <returns>返回 content 的内容是查询条件的数据表</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                // The operator id is added to the shared parameter set because the whole set is
                // passed to the procedure.
                queryParams["operatorid"] = UserInfo.UserID;
                // The timeout is raised to 1800 because exports that cover many vouchers can run
                // long.
                dbHelper.CommandTimeout = 1800;
                DataTable dt = dbHelper.ExecuteProcedure("Web_QueryAcVoucherExport", queryParams);
                if (dt != null && dt.Rows.Count > 0)
                {
                    IHashObject hash = new HashObject();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The hash records each bill number already seen in any earlier row. For
                        // bill numbers 5, 5, 7, the second row's header columns are set to null,
                        // so each voucher header shows once.
                        if (hash.ContainsKey(dt.Rows[i]["billnumberid"].ToString()))
                        {
                            dt.Rows[i]["billnumberid"] = DBNull.Value;
                            dt.Rows[i]["billdate"] = DBNull.Value;
                            dt.Rows[i]["fperioddate"] = DBNull.Value;
                            dt.Rows[i]["fullname"] = DBNull.Value;
                            dt.Rows[i]["billstate"] = DBNull.Value;
                            dt.Rows[i]["vouchertypename"] = DBNull.Value;
                        }
                        else
                            hash.Add(dt.Rows[i]["billnumberid"].ToString(), dt.Rows[i]["billnumberid"].ToString());

                        // Only the exact texts "0.00" and "0" become null. A zero whose text is
                        // formatted differently, such as "0.0000", is kept.
                        dt.Rows[i]["fdebittotal"] = dt.Rows[i]["fdebittotal"].ToString() == "0.00" || dt.Rows[i]["fdebittotal"].ToString() == "0" ? DBNull.Value : dt.Rows[i]["fdebittotal"];
                        dt.Rows[i]["fcredittotal"] = dt.Rows[i]["fcredittotal"].ToString() == "0.00" || dt.Rows[i]["fcredittotal"].ToString() == "0" ? DBNull.Value : dt.Rows[i]["fcredittotal"];
                    }
                }

                return dt;
            }
            catch
            {
                // Every failure in the query or in the row processing is replaced by this one
                // message, and the original exception is not kept.
                throw new Exception("所选择的凭证过多，请筛选后重试！");
            }
        }
    }
}
