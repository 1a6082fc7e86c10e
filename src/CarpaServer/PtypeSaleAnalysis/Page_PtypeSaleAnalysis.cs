/*
 * Builds the single-product sale analysis table for a pager. The constructor copies the page's
 * product and type IDs, plus the user ID, into the parameter names the Web_PtypeSaleAnalysis
 * procedure reads. DoQuery runs that procedure and passes the result through GetResultDataTable,
 * which adds two formatted text columns. The result is also kept in a field for the current
 * request. Rows are formatted by their line_no. When Limit.LIMIT_CHECKCOSTPRICE is false, certain
 * rows are masked with "****".
 */
using System.Data;
using System;
using System.Linq;
using System.Web;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Utils.Controls;

namespace CarpaServer.PtypeSaleAnalysis
{
    /// <summary>
    /// 单品销售分析的数据源
    /// </summary>
    [Serializable]
    public class PtypeSaleAnalysisDataSource : XWDbPagerDataSource
    {


        /// <summary>
        /// 客户数据从第几列,数据用计算公司来变换
        /// </summary>
        private const int cCustomerColumnStartIndex = 3;
        /// <summary>
        /// Marked NonSerialized, so this field is not kept when the serializable data source is
        /// serialized.
        /// </summary>
        [NonSerialized]
        private DataTable table;//显示数据用的table

        public PtypeSaleAnalysisDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["chvOperatorID"] = UserInfo.UserID;
            // Copies the page keys into the procedure's names; if "ptypeid" or "pttypeid" is
            // missing, the indexer's result is stored as is.
            queryParams["chvPTypeID"] = queryParams["ptypeid"];
            queryParams["chvPtTypeID"] = queryParams["pttypeid"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            this.table = GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_PtypeSaleAnalysis", queryParams));
            return table;
        }



        #region 单品销售分析特殊列处理

        /// <summary>
        /// 求取nyeardata、nmontdata对应的数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable GetResultDataTable(DataTable dt)
        {
            // The columns are added to the table passed in. A table that already has either name
            // makes Add throw.
            dt.Columns.Add("nyeardata", typeof(string));
            dt.Columns.Add("nmontdata", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                int rowindex;
                // If line_no does not parse, rowindex stays 0, no formatting branch matches, and
                // both new columns stay unset.
                int.TryParse(dr["line_no"].ToString(), out rowindex);
                if (rowindex == 1)
                {
                    dt.Rows[i]["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Qty);
                    dt.Rows[i]["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Qty);
                }
                if (rowindex == 2 || rowindex == 3)
                {
                    dt.Rows[i]["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Total);
                    dt.Rows[i]["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Total);
                }
                if (rowindex >= 4)
                {
                    dt.Rows[i]["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Percentage);
                    dt.Rows[i]["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Percentage);
                }

                // This branch writes the same formatted values a second time. Only the else branch
                // changes the result.
                if (Limit.LIMIT_CHECKCOSTPRICE)
                {
                    if (rowindex == 1)
                    {
                        dr["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Qty);
                        dr["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Qty);
                    }
                    if (rowindex == 2 || rowindex == 3)
                    {
                        dr["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Total);
                        dr["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Total);
                    }
                    if (rowindex >= 4)
                    {
                        dr["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Percentage);
                        dr["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Percentage);
                    }
                }
                else
                {
                    // For example, a row with line_no 4 is first formatted as a percentage, then
                    // every column except line_no and item, including both new ones, is
                    // overwritten with "****".
                    if (new int[] { 3, 4, 7, 10, 13 }.Contains(rowindex))
                    {
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (dt.Columns[j].ColumnName.ToLower() != "line_no" && dt.Columns[j].ColumnName.ToLower() != "item")
                            {
                                dr[dt.Columns[j].ColumnName] = "****";
                            }
                        }

                    }


                }
            }

            return dt;
        }
        #endregion


    }
}
