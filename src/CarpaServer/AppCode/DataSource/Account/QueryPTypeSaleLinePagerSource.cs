/*
 * Backs a paged line report whose stored procedure is picked by the dbname parameter, with its
 * data columns built dynamically from the result. The constructor sets fixed paging and operator
 * values and maps the type parameter to a query type. DoQuery runs the procedure, with a separate
 * flag and an unbounded column page when reporting. AddSummaryItems and ExpandColumn both read the
 * queried table, so they depend on DoQuery having run. When the result has no rows, a count query
 * chosen by income or expense supplies the column count instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;
namespace CarpaServer.Account
{
    [Serializable]
    public class QueryPTypeSaleLinePagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// First result column treated as a dynamic data column when not reporting; ExpandColumn
        /// uses 3 instead when reporting.
        /// </summary>
        private const int cCustomerColumnStartIndex = 6;
        public QueryPTypeSaleLinePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["nPageCol"] = 1;
            queryParams["nPageColSize"] = 10;
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            // Exactly "income" gives QueryType 0; any other type value gives 1.
            queryParams["QueryType"] = (queryParams["type"].ToString() == "income" ? 0 : 1);
            // A "0000" atypeid becomes empty, which makes the count queries take their no-filter
            // branch.
            if (queryParams["atypeid"].ToString() == "0000")
            {
                queryParams["atypeid"] = "";
            }

        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.CommandTimeout = 2000;
            DataTable tmpTable = new DataTable();
            if (IsReporting)
            {
                try
                {
                    // Reporting asks for the first column page with a page size of 14000000, so in
                    // practice every dynamic column comes back in one table, and sets flag to 1.
                    queryParams["flag"] = 1;
                    queryParams["nPageCol"] = 1;
                    queryParams["nPageColSize"] = 14000000;
                    // A dbname other than these four values leaves tmpTable as the empty table
                    // created above.
                    switch (queryParams["dbname"].ToString())
                    {
                        case "areatype"://区域
                            tmpTable = AppUtilsFunction.ExecuteProcedure("Web_AreaIncExpLineQuery", queryParams);
                            break;
                        case "btype": //单位
                            tmpTable = AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeExpenseLine", queryParams);
                            break;
                        case "department": //部门
                            tmpTable = AppUtilsFunction.ExecuteProcedure("Web_DepartmentIncExpLineQuery", queryParams);
                            break;
                        case "employee": //人员
                            tmpTable = AppUtilsFunction.ExecuteProcedure("Web_EmployeeIncExpLineQuery", queryParams);
                            break;

                    }
                }
                catch (Exception)
                {
                    throw new Exception("超过可打印的最大列数256！");
                }
            }
            else
            {
                // The non-reporting path sets flag to 0 and does not touch nPageCol or
                // nPageColSize.
                queryParams["flag"] = 0;
                switch (queryParams["dbname"].ToString())
                {
                    case "areatype"://区域
                        tmpTable = AppUtilsFunction.ExecuteProcedure("Web_AreaIncExpLineQuery", queryParams);
                        break;
                    case "btype": //单位
                        tmpTable = AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeExpenseLine", queryParams);
                        break;
                    case "department": //部门
                        tmpTable = AppUtilsFunction.ExecuteProcedure("Web_DepartmentIncExpLineQuery", queryParams);
                        break;
                    case "employee": //人员
                        tmpTable = AppUtilsFunction.ExecuteProcedure("Web_EmployeeIncExpLineQuery", queryParams);
                        break;

                }
            }

            return tmpTable;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {

            DataTable dt = this.QueryData;
            // Every column from index 5 to the end is summed, which is one column earlier than
            // ExpandColumn starts when not reporting.
            for (int m = 5; m < this.TableColumnCount; m++)
            {

                items.Add(dt.Columns[m].ColumnName);

            }

            int atypecount = 0;
            // Only the first row's atypecount is read; the loop breaks at once, and the value
            // stays 0 if there are no rows.
            foreach (DataRow row in dt.Rows)
            {
                atypecount = Convert.ToInt32(row["atypecount"]);
                break;
            }
            // With no rows there is no atypecount to read, so the count comes from a separate
            // query using the same operator and atypeid.
            if (dt.Rows.Count == 0)
            {
                using (DbHelper helper = AppUtils.CreateDbHelper())
                {
                    helper.AddParameter("OperatorID", UserInfo.UserID);
                    helper.AddParameter("atypeid", queryParams.GetValue<string>("atypeid", string.Empty));

                    DataRow row;
                    if (queryParams["type"].ToString() == "income")
                    {
                        row = helper.ExecuteFirstRowSQL(Income_SqlString());
                    }
                    else
                    {
                        row = helper.ExecuteFirstRowSQL(Expense_SqlString());
                    }

                    // Both count queries return one row with the COUNT in nCount.
                    atypecount = Convert.ToInt32(row["nCount"]);
                }

            }

            // The count is exposed to the client as the _customercount summary item.
            items.Add("_customercount", atypecount);

        }
        /// <summary>
        /// Builds the income count query. With an empty atypeid it counts ac_items rows from
        /// F_LineIncomeC where sonnum and deleted are 0. Otherwise it splits atypeid on commas and
        /// counts only the function rows whose nid matches one of the parts, without those two
        /// filters.
        /// </summary>
        private string Income_SqlString()
        {
            string sql = "";
            if (queryParams.GetValue<string>("atypeid", string.Empty) == string.Empty)
            {
                sql = @"SELECT COUNT(ntypeid) AS nCount
                                FROM 
                                (			
                                    SELECT  ntypeid 
                                    FROM    ac_items 
                                    WHERE   ntypeid IN (SELECT typeid FROM /*F_BaseGetManDetailATypeSr*/F_LineIncomeC(@OperatorID))	
	                                        AND  sonnum=0 
                                            AND  deleted=0
                                )Tmp  ";
            }
            else
            {
                sql = @"
                    SELECT  COUNT(ntypeid) AS nCount
                    FROM (
                            SELECT ntypeid 
                            FROM     ac_items 
                            WHERE ntypeid IN (
                                                SELECT a.typeid 
                                                FROM /*F_BaseGetManDetailATypeSr*/F_LineIncomeC(@OperatorID) a,
                                                    (select * from  dbo.f_split(@atypeid,',')) b
                                                WHERE a.nid=b.a
                                            )
                         )Tmp ";
            }

            return sql;
        }

        /// <summary>
        /// Same structure as Income_SqlString, but it reads from F_LineExpenseC.
        /// </summary>
        private string Expense_SqlString()
        {
            string sql = "";
            if (queryParams.GetValue<string>("atypeid", string.Empty) == string.Empty)
            {
                sql = @"
                      SELECT count(ntypeid) As nCount 
                      FROM(
                            SELECT ntypeid
		                    FROM ac_items 
                            WHERE ntypeid in ( select typeid from /*F_BaseGetManDetailATypeFy*/F_LineExpenseC(@OperatorID))		
                                  AND  sonnum=0 
                                  AND  deleted=0
                          )Tmp ";
            }
            else
            {
                sql = @"
                             SELECT count(ntypeid) As nCount 
                            FROM(
                                    select ntypeid
		                            from ac_items
		                            where ntypeid in ( 	select a.typeid 
							                            from /*F_BaseGetManDetailATypeFy*/F_LineExpenseC(@OperatorID) a,
								                            (select * from  dbo.f_split(@atypeid,',')) b 
							                            where a.nid=b.a)
                            
                                )Tmp ";
            }
            return sql;
        }

        #region IPagerDataColumnExpand 成员


        /// <summary>
        /// Turns each dynamic result column into one expanded "Customer" column. The caption is the
        /// column name cut at its first '|' when that '|' is past position 0. Example: columns
        /// "A|1" then "A|2" give one caption "A" bound to field "A|1", because the later duplicate
        /// caption is skipped.
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {

            DataTable dt = this.QueryData;
            info.Name = "Customer";

            int columnStartIndex = IsReporting ? 3 : cCustomerColumnStartIndex;
            for (int m = columnStartIndex; m < this.TableColumnCount; m++)
            {
                string caption = dt.Columns[m].ColumnName;
                string fieldName = caption;

                if (caption.IndexOf('|') > 0)
                {
                    caption = caption.Substring(0, caption.IndexOf('|'));
                }
                if (info.Captions.Contains(caption))
                {
                }
                else
                {
                    info.Captions.Add(caption);
                    info.DataFields.Add(fieldName);
                }
            }


        }

        #endregion
    }

}
