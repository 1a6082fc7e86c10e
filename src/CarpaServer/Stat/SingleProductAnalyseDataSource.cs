/*
 * Runs Web_z_Single_Product_Analyse for one product, then adds two string columns holding each
 * row's year and month values, formatted according to the row's position. DoQuery keeps the
 * formatted table in a field as well as returning it.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Stat
{
    /// <summary>
    /// 单品分析DataSource
    /// </summary>
    [Serializable]
    public class SingleProductAnalyseDataSource : XWDbPagerDataSource
    {
        private const int cCustomerColumnStartIndex = 4;
        /// <summary>
        /// Marked NonSerialized, so the table is not carried when the data source is serialized,
        /// and it is null after deserialization until DoQuery runs again.
        /// </summary>
        [NonSerialized]
        private DataTable table;

        public SingleProductAnalyseDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["chvOperatorID"] = UserInfo.UserID;
            this.queryParams["chvPTypeID"] = this.queryParams["ptypeid"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            this.table = GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_z_Single_Product_Analyse", queryParams));
            return this.table;
        }

        public DataTable GetResultDataTable(DataTable dt)
        {
            dt.Columns.Add("nyeardata", typeof(string));
            dt.Columns.Add("nmontdata", typeof(string));
            // Row 0 is formatted as a quantity, rows 1 and 2 as totals, and row 3 onward as
            // percentages. The source values are read by position from columns 2 and 3, so the
            // procedure's column order must stay fixed.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    dt.Rows[i]["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Qty);
                    dt.Rows[i]["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Qty);
                }
                if (i == 1 || i == 2)
                {
                    dt.Rows[i]["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Total);
                    dt.Rows[i]["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Total);
                }
                if (i >= 3)
                {
                    dt.Rows[i]["nyeardata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][2]), DigitType.Percentage);
                    dt.Rows[i]["nmontdata"] = DigitConfig.FormaDigit(Convert.ToDecimal(dt.Rows[i][3]), DigitType.Percentage);
                }
            }
            return dt;
        }
    }
}
