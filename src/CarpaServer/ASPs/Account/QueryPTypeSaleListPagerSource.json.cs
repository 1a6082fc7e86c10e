/*
 * Builds a paged income or expense list with data-dependent columns, choosing one of four stored
 * procedures by the dbname parameter. DoQuery either pages ten data columns at a time on screen
 * or, when reporting, asks for all columns at once. ExpandColumn and AddSummaryItems then read the
 * resulting QueryData to turn its trailing columns into dynamic grid columns and summary totals.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Web;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using Carpa.Web.Script.DbInterfaces;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using LitJson;
namespace CarpaServer.Account
{
    [Serializable]
    public class QueryPTypeSaleListPagerSource : Carpa.XiWa.Script.XWDbPagerDataSource, Carpa.Web.Script.IPagerDataColumnExpand
    {
        /// <summary>
        /// Index of the first dynamic column in the on-screen table; in reporting mode ExpandColumn
        /// starts at 3 instead.
        /// </summary>
        private const int cCustomerColumnStartIndex = 7;
        public QueryPTypeSaleListPagerSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["nPageCol"] = 1;
            this.queryParams["nPageColSize"] = 10;   //-- 一页显示10行
            this.queryParams["OperatorID"] = UserInfo.UserID;
            // Only the exact string income gives QueryType 0; any other value, including a
            // different case, gives 1.
            this.queryParams["QueryType"] = this.queryParams["type"].ToString() == "income" ? 0 : 1;
            if (this.queryParams["atypeid"].ToString() == "0000")
            {
                this.queryParams["atypeid"] = "";
            }
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            dbHelper.CommandTimeout = 2000;
            DataTable dt = new DataTable();
            if (this.IsReporting)
            {
                this.queryParams["flag"] = 1;
                this.queryParams["nPageCol"] = 1;
                // A column page size this large places every column on the one page, so a printout
                // gets the whole width.
                this.queryParams["nPageColSize"] = 14000000;

                // Any exception from the procedure in this mode is replaced by a new one citing a
                // 256-column print limit, without the original attached.
                try
                {
                    // A dbname outside the four cases leaves dt as the new empty DataTable with no
                    // columns.
                    switch (this.queryParams["dbname"].ToString())
                    {
                        case "areatype":
                            dt = AppUtilsFunction.ExecuteProcedure("Web_AreaIncExpListQuery", this.queryParams);
                            break;
                        case "btype":
                            dt = AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeExpenseList", this.queryParams);
                            break;
                        case "department":
                            dt = AppUtilsFunction.ExecuteProcedure("Web_DepartmentIncExpListQuery", this.queryParams);
                            break;
                        case "employee":
                            dt = AppUtilsFunction.ExecuteProcedure("Web_EmployeeIncExpListQuery", this.queryParams);
                            break;
                    }
                }
                catch
                {
                    throw new Exception("超过可打印的最大列数256！");
                }
            }
            else
            {
                // nPageColSize is reset to 10 so a previous reporting call on this instance does
                // not carry over, while nPageCol is left as it stands.
                this.queryParams["flag"] = 0;
                this.queryParams["nPageColSize"] = 10;
                switch (this.queryParams["dbname"].ToString())
                {
                    case "areatype":
                        dt = AppUtilsFunction.ExecuteProcedure("Web_AreaIncExpListQuery", this.queryParams);
                        break;
                    case "btype":
                        dt = AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeExpenseList", this.queryParams);
                        break;
                    case "department":
                        dt = AppUtilsFunction.ExecuteProcedure("Web_DepartmentIncExpListQuery", this.queryParams);
                        break;
                    case "employee":
                        dt = AppUtilsFunction.ExecuteProcedure("Web_EmployeeIncExpListQuery", this.queryParams);
                        break;
                }
            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = this.QueryData;
            for (int i = 6; i < this.TableColumnCount; i++)
            {
                items.Add(dt.Columns[i].ColumnName);
            }
            items.Add("rowtotal");
            int aa = 0;
            // Only the first row's atypecount is read; an empty table or a zero falls back to
            // items.Count - 2. Starting empty with TableColumnCount 12, six columns plus rowtotal
            // make seven items, giving 5.
            foreach (DataRow aRow in dt.Rows)
            {
                aa = Convert.ToInt32(aRow["atypecount"]);
                break;
            }
            if (aa == 0)
                aa = items.Count -2;
            items.Add("_customercount",aa);
        }

        public void ExpandColumn(Carpa.Web.Script.ColumnExpandInfo info)
        {
            DataTable dt = this.QueryData;

            info.Name = "Customer";
            int cellExpressStartColumnIndex = this.IsReporting ? 3 : cCustomerColumnStartIndex;
            for (int i = cellExpressStartColumnIndex; i < this.TableColumnCount; i++)
            {
                string column_name = dt.Columns[i].ColumnName;
                string column = column_name;
                // A name like A|x is shown under caption A but bound to the full A|x field; a bar
                // at position 0 is not split.
                if (column_name.IndexOf('|') > 0)
                {
                    column_name = column_name.Substring(0, column_name.IndexOf('|'));
                }
                // Only the first column with a given caption is added, so A|y after A|x is
                // skipped.
                if (info.Captions.Contains(column_name))
                {
                    // 已经使用的表达式，不再处理。
                    continue;
                }
                info.Captions.Add(column_name);
                info.DataFields.Add(column);
            }
        }
    }
}
