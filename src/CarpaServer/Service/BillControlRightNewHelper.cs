/*
 * Reads and writes one operator's column rights for bills and reports, all kept in the
 * LoginUserCol table and keyed by operator id and bill type or report name. Save replaces the
 * operator's whole set of rows inside one transaction. GetOperatorBillRight and the static lookups
 * read those rows back. GetReportField joins every report column in ColumnsField with the
 * operator's stored rows. It then uses GetDataTable to split the result into one filtered, ordered
 * list per report name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using System.Linq;
using System.Text;

namespace CarpaServer.Service
{
    public class BillControlRightNewHelper
    {
        /// <summary>
        /// Supplied by the caller, who owns and disposes it. Save and GetOperatorBillRight run on
        /// it, while the static methods each open their own helper.
        /// </summary>
        private DbHelper dbHelper;
        public BillControlRightNewHelper(DbHelper obj)
        {
            this.dbHelper = obj;
        }

        /// <summary>
        /// 保存操作员单据权限
        /// </summary>
        public void Save(string etypeID, Hashtable data)
        {
            try
            {
                // The delete and all the inserts share one transaction, so a failure part way
                // leaves the operator's previous rows in place.
                dbHelper.BeginTransaction();
                dbHelper.AddParameter("@etypeID", etypeID);
                // Every existing row for the operator is removed first, so after a successful save
                // the table holds exactly the entries in data and nothing older.
                dbHelper.ExecuteNonQuerySQL("delete from LoginUserCol where etypeid = @etypeID");

                IEnumerator keys = data.Keys.GetEnumerator();
                while (keys.MoveNext())
                {
                    string key = keys.Current.ToString();
                    string billType = key;
                    // Each value must be a list of dictionaries with "field", "readonly" and
                    // "checked" entries. Any other value gives null here, the loop throws, and the
                    // catch rolls everything back.
                    IList<IDictionary<string, object>> operBillRight = data[key] as IList<IDictionary<string, object>>;

                    for (int i = 0; i < operBillRight.Count; i++)
                    {
                        dbHelper.AddParameter("@etypeID", etypeID);
                        dbHelper.AddParameter("@billType", billType);
                        dbHelper.AddParameter("@colDataField", operBillRight[i]["field"]);

                        // Stored code: readonly true gives 0 whatever checked is. Readonly false
                        // with checked true gives 1, and readonly false with checked false gives
                        // 2. For example, {readonly:false, checked:false} is stored as 2.
                        int display = 0;
                        if (!(bool)operBillRight[i]["readonly"])
                        {
                            display = 1;
                            if (!(bool)operBillRight[i]["checked"]) display = 2;
                        }
                        dbHelper.AddParameter("@display", display);
                        dbHelper.ExecuteNonQuerySQL("insert into LoginUserCol values (@etypeID, @billType, @colDataField, @display)");
                    }
                }
                dbHelper.CommitTransaction();
            }
            catch (Exception)
            {
                // The exception is rethrown after the rollback, so callers still see the failure.
                dbHelper.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// 获取操作员单据权限
        /// </summary>
        public IHashObjectList GetOperatorBillRight(string etypeID)
        {
            dbHelper.AddParameter("@etypeID", etypeID);
            return dbHelper.Select(@"select * from LoginUserCol where etypeID = @etypeID");
        }

        /// <summary>
        /// 获取该操作员未授权字段列表
        /// </summary>
        public static IList<string> GetUnauthorizedColumnList(string etypeID, int billType)
        {
            IList<string> unauthorizedColumnList = new List<string>();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeID", etypeID);
                dbHelper.AddParameter("@billType", billType);
                // Every stored field for this operator and bill type is returned, whatever its
                // display code.
                IHashObjectList list = dbHelper.Select("select coldatafield from LoginUserCol where etypeid = @etypeID and billtype = @billType");
                for (int i = 0; i < list.Count; i++)
                    unauthorizedColumnList.Add(list[i]["coldatafield"].ToString());
                return unauthorizedColumnList;
            }
        }
        /// <summary>
        /// 获取自定义查询报表栏目名称
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, IHashObjectList> GetReportField(string etypeid)
        {
            Dictionary<string, IHashObjectList> dic = new Dictionary<string, IHashObjectList>();
            IHashObjectList reportnames = new HashObjectList();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.FieldNameToLower = true;
                // The distinct report names become the dictionary keys. A report whose only rows
                // are filtered out below still gets a key, with an empty list.
                reportnames = dbHelper.Select("SELECT DISTINCT reportname from ColumnsField ");
            }
            DataTable dt = new DataTable();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                dbHelper.FieldNameToLower = true;
                StringBuilder sb_sql = new StringBuilder();
                // With no stored row, Display is NULL and checked defaults to true. A stored 0
                // converts to false, and 1 or 2 to true. Readonly is always true here.
                sb_sql.AppendLine("SELECT c.ID,c.DataField as field,c.FullName as name,c.showorder,c.reportname, CONVERT(bit,ISNULL(l.Display,1)) as checked,CONVERT(bit,1) as readonly");
                sb_sql.AppendLine("FROM ColumnsField  c LEFT JOIN LoginUserCol l ON c.DataField=l.ColDataField AND c.reportname=l.BillType AND  l.etypeid=@etypeid ");
                // Without double units, the unitrelationship column is left out of every report.
                if (!UserConfig.DoubleUnit)
                    sb_sql.AppendLine(string.Format("WHERE c.DataField <> '{0}'", "unitrelationship"));
                sb_sql.AppendLine("ORDER BY reportname,showorder");
                dt = dbHelper.ExecuteSQL(sb_sql.ToString());
            }
            foreach (IHashObject source in reportnames)
            {
                // The keys come from a DISTINCT query, so Add does not meet the same name twice.
                dic.Add(source.GetValue<string>("reportname"), DbHelper.DataTableToObjectList(GetDataTable(dt, source.GetValue<string>("reportname"))));
            }
            return dic;
        }

        private static DataTable GetDataTable(DataTable table, string reportname)
        {
            // Clone copies only the schema, so the result starts empty with the same columns as
            // the query.
            DataTable resultTable = table.Clone();
            // Picks this report's rows and sorts them by showorder. For example, showorders 3, 1
            // and 2 come out as 1, 2, 3.
            DataRow[] rows = table.Select(string.Format("reportname='{0}'", reportname), "showorder");
            foreach (DataRow row in rows)
            {
                DataRow nrow = resultTable.NewRow();
                foreach (DataColumn col in row.Table.Columns)
                {
                    nrow[col.ColumnName] = row[col.ColumnName];
                }
                // The fzsl column of stockDistributing is never added to the result.
                if (reportname == "stockDistributing" && Convert.ToString(nrow["field"]) == "fzsl")
                {

                }
                else
                {
                    // These comparisons are case sensitive, so saleOrder tests "LockNumber" while
                    // stockStatus tests "locknumber". Under V1, a saleOrder row with field
                    // pricetotal is skipped; otherwise it is kept.
                    if (AppUtils.IsV1Version())//g2的权限设置隐藏相关栏目，以及排出掉由所在系统表控制的栏目,如A，B基础资料
                        if ((reportname == "buyOrder" && (nrow["field"].ToString() == "pricetotal" || nrow["field"].ToString() == "advantagetotal"))
                            || (reportname == "stockStatus" && (nrow["field"].ToString() == "locknumber"))
                            || (reportname == "saleOrder" && (nrow["field"].ToString() == "pricetotal" || nrow["field"].ToString() == "advantagetotal" || nrow["field"].ToString() == "LockNumber")))
                        {
                            continue;
                        }
                    // Without double units, the fzsl column is also dropped from saleReport.
                    if (!UserConfig.DoubleUnit && reportname == "saleReport" && Convert.ToString(nrow["field"]) == "fzsl")
                        continue;
                    resultTable.Rows.Add(nrow);
                }
            }
            return resultTable;
        }
    }
}
