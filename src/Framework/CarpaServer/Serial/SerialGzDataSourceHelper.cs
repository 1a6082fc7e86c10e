/*
 * Runs the Gp_QuerySerialBill stored procedure with the current user's ID and filter values from a
 * parameter dictionary. It then adds an nchecke string column to the result and works out a record
 * count. DoQuery passes the page number and 0 for display, or fixed values 1 and 2 for reporting,
 * and both paths hand the table to GetResultDataTable. The DbHelper given to the constructor
 * serves every query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Script;
using CarpaServer.Script;

namespace CarpaServer.Serial
{
    public class SerialGzDataSourceHelper
    {
        private DbHelper dbHelper;

        public SerialGzDataSourceHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        /// <summary>
        /// 外部接口：序列号查询
        /// </summary>
        /// <param name="queryParams"></param>
        /// <param name="IsReporting"> true：打印报表, false：显示数据</param>
        /// <param name="intBillCount"></param>
        public DataTable DoQuery(IDictionary<string, object> queryParams, bool IsReporting, out int intBillCount)
        {
            // Every key read here must exist in queryParams, or the indexer throws
            // KeyNotFoundException. querytype and IsReporting must also be non-null because
            // ToString is called on them.
            if (!IsReporting)
            {
                return GetResultDataTable(dbHelper.ExecuteProcedure("Gp_QuerySerialBill", UserInfo.UserID, queryParams["serial"], queryParams["querytype"],
                                        queryParams["intPageNo"], 0, queryParams["etypeid"], queryParams["dtypeid"], queryParams["stypeid"],
                                        queryParams["dealbtypeid"], queryParams["ktypeid"], queryParams["ptypeid"], queryParams["IsReporting"].ToString()), queryParams["querytype"].ToString(), out intBillCount);
            }
            else
            {
                // For reports, the page number is fixed at 1 and the next argument is 2 instead of
                // 0. The procedure still receives queryParams["IsReporting"], not this method's
                // flag.
                return GetResultDataTable(dbHelper.ExecuteProcedure("Gp_QuerySerialBill", UserInfo.UserID, queryParams["serial"], queryParams["querytype"],
                                  1, 2, queryParams["etypeid"], queryParams["dtypeid"], queryParams["stypeid"],
                                  queryParams["dealbtypeid"], queryParams["ktypeid"], queryParams["ptypeid"], queryParams["IsReporting"].ToString()), queryParams["querytype"].ToString(), out intBillCount);
            }
        }

        public DataTable GetResultDataTable(DataTable dt, string querytype, out int intBillCount)
        {
            intBillCount = 0;
            // DataColumnCollection.Add throws DuplicateNameException if the procedure already
            // returned an nchecke column.
            dt.Columns.Add("nchecke", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                // With a rowscount column, the count comes from the last row's value; otherwise it
                // is the table's row count. An empty table leaves the count at 0.
                if (dt.Columns.Contains("rowscount"))
                    intBillCount = Convert.ToInt32(row["rowscount"]);
                else
                    intBillCount = dt.Rows.Count;
            }

            return dt;
        }
    }
}
