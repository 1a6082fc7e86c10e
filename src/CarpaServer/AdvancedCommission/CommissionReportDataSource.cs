/*
 * Runs the stored procedure Web_QueryCommissionReport with the page's dates, filters and current
 * user, then rebuilds its rows into a grouped table. In that table the department name shows only
 * on the first row of each run of equal departments, and a subtotal row follows each run. DoQuery
 * also keeps grand totals in two fields, which AddSummaryItems later passes to the summary, so the
 * summary reflects the most recent query.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.AdvancedCommission
{
    [Serializable]
    public class CommissionReportDataSource : XWDbPagerDataSource
    {
        public CommissionReportDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Sets the operator to the current user, replacing any OperatorID in pageParams; it is
            // passed to the procedure as @OperatorID.
            queryParams["OperatorID"] = UserInfo.UserID;

    }
        /// <summary>
        /// Grand totals summed from the raw procedure rows only, so the inserted subtotal rows
        /// never count twice.
        /// </summary>
        decimal resultstotal = 0;//合计（不含小计行）
        decimal commissiontotal = 0;//合计（不含小计行）
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@SchemeStart", queryParams["startdate"]);
            dbHelper.AddParameter("@SchemeEnd", queryParams["enddate"]);
            dbHelper.AddParameter("@StypeID", queryParams["stypeid"]);
            dbHelper.AddParameter("@DtypeID", queryParams["dtypeid"]);
            dbHelper.AddParameter("@EtypeID", queryParams["etypeid"]);
            dbHelper.AddParameter("@OperatorID", queryParams["OperatorID"]);
            DataTable dt = dbHelper.ExecuteProcedure("Web_QueryCommissionReport") ;
            // Columns are created without a type, so each is a string column and numbers are
            // stored in it as text.
            DataTable Ttable = new DataTable();
            Ttable.Columns.Add(new DataColumn("dtypeid"));
            Ttable.Columns.Add(new DataColumn("department"));
            Ttable.Columns.Add(new DataColumn("etypeid"));
            Ttable.Columns.Add(new DataColumn("etypefullname"));
            Ttable.Columns.Add(new DataColumn("resultstotal"));
            Ttable.Columns.Add(new DataColumn("commissiontotal"));
            Ttable.Columns.Add(new DataColumn("stypeid"));
            string Dstr = string.Empty;
            // Reset on every query so repeated paging on the same instance does not keep adding to
            // the totals.
            resultstotal = 0;
            commissiontotal = 0;
            foreach (DataRow row in dt.Rows)
            {  
                resultstotal += Convert.ToDecimal(row["resultstotal"]);
                commissiontotal += Convert.ToDecimal(row["commissiontotal"]);
                // Example: departments A, A, B give the rows A (named), A (blank name), A
                // subtotal, B (named), B subtotal.
                if (Dstr != row["department"].ToString())
                {
                    // Skips the subtotal when the department changes at the very first row, since
                    // no group has been written yet.
                    if (Ttable.Rows.Count > 0)
                    {
                        //不是第一行补充合计行
                        GetSubtotal(Dstr, Ttable, dt);
                    }
                    Dstr = row["department"].ToString();
                    GetDataRow(row,Ttable, Dstr);//插行数据
                }
                else
                {
                    GetDataRow(row, Ttable,"");//插行数据
                }
            }
            // Closes the last group; on an empty result the table has no rows, so GetSubtotal adds
            // nothing.
            GetSubtotal(Dstr, Ttable, dt);//最后一行
            return Ttable;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("resultstotal", resultstotal);
            items.Add("commissiontotal", commissiontotal);
        }

        /// <summary>
        /// Copies one source row, writing Department in place of the source name so continuation
        /// rows can show it blank.
        /// </summary>
        private void GetDataRow(DataRow row, DataTable table, string Department = "")
        {
            DataRow Drow = table.NewRow();
            Drow["dtypeid"] = row["dtypeid"];
            Drow["department"] = Department;
            Drow["etypeid"] = row["etypeid"];
            Drow["etypefullname"] = row["etypefullname"];
            Drow["resultstotal"] = row["resultstotal"];
            Drow["commissiontotal"] = row["commissiontotal"];
            Drow["stypeid"] = row["stypeid"];
            table.Rows.Add(Drow);
        }
        private void GetSubtotal(string Dtemp, DataTable table, DataTable dt)
        {
                if (table.Rows.Count > 0)
                {
                     DataRow Drow = table.NewRow();
                     // These locals hide the fields of the same names, so the grand totals are
                     // left untouched here.
                     decimal resultstotal = 0;
                     decimal commissiontotal = 0;
                     // Doubles single quotes so a department name containing one does not break
                     // the Select filter expression.
                     DataRow[] insertRows = dt.Select("department = '" + Dtemp.Replace("'", "''") + "'");
                     for (int i = 0; i < insertRows.Length; i++)
                     {
                          DataRow row = insertRows[i];              
                          resultstotal += Convert.ToDecimal(row["resultstotal"]);
                          commissiontotal += Convert.ToDecimal(row["commissiontotal"]);
                          
                     }                    
                     Drow["dtypeid"] = "";
                     Drow["department"] = "";
                     Drow["etypeid"] = "";
                     // Marks the row as a subtotal in the name column, leaving the id columns
                     // empty.
                     Drow["etypefullname"] = "小计：";
                     Drow["resultstotal"] = resultstotal;
                     Drow["commissiontotal"] = commissiontotal;
                     Drow["stypeid"] = "";
                     table.Rows.Add(Drow);
                }
        }
    }
}
