/*
 * Builds an inventory in/out summary page per warehouse column set and lets the grid expand those
 * columns under one caption per warehouse group. The constructor replaces most incoming filter
 * values with fixed defaults, keeping only stypeid and unitconvert from the caller. DoQuery then
 * adds the bill type list and fetches the table, first through the report switch and otherwise
 * through a stored procedure. AddSummaryItems and ExpandColumn both read QueryData from column
 * cCustomerColumnStartIndex on, so they rely on DoQuery having produced the table first.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 进销存调出
    /// </summary>
    [Serializable]
    public class QueryInOutKtypePagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Index of the first dynamic column; columns before it are fixed and are neither summed
        /// nor expanded.
        /// </summary>
        private const Int32 cCustomerColumnStartIndex = 5;

        public QueryInOutKtypePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            // The caller's hash is used directly, so the assignments below overwrite whatever the
            // page passed for these keys.
            queryParams = pageParams;

            queryParams["ptypeid"] = "";
            queryParams["intBpageNo"] = 1;
            queryParams["intPageRow"] = 10;
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["ktypeid"] = "";
            queryParams["flag"] = "0";
            queryParams["Button"] = "0";
            queryParams["print"] = "0";

            // CheckSetValue fills stypeid from the current user, unlike the keys above, which are
            // reset unconditionally.
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert")
                ? queryParams.GetValue<string>("unitconvert", "3")
                : "3"; //单据转换标记3没转换
        }

        //进销存调出走汇总优化
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataRow dr = StockUtils.GetKinOutStockConfig();
            string billtypes;

            // With no stored configuration row, a built-in bill type list is used, and its content
            // depends on the product name.
            if (dr == null)
            {
                //如果这个地方去掉库存迁移过来的单据类型，那么库存迁移单子就查询不出来，导致数据不能如实显示。
                if (AppUtils.productName == "V1")
                {
                    billtypes = "34,45,215,14,17,21,16,126,142,144,161,160,174,188,201,11,305,6,9,-17,-21,-16,139,140,146,-161,-160,173,168,-166,-172,183,187,202,400,401,402,403,12,46";
                }
                else
                {
                    billtypes = "34,45,215,14,17,21,16,126,142,144,161,160,173,188,201,11,305,6,9,-17,-21,-16,139,140,146,-161,-160,174,168,-166,-172,183,187,202,400,401,402,403";
                }

            }
            else
                billtypes = dr["billtypes"].ToString();


            //字段控制
            queryParams["billtypes"] = billtypes;   //暂时不考虑平台的参数


            // Report output needs every row on one page, so paging is forced to page 1 with a row
            // limit large enough to cover the result.
            if (IsReporting)
            {
                queryParams["intBpageNo"] = 1;
                queryParams["intPageRow"] = 9999999;
            }

            bool byEngine = false; DataTable dt = null;
            // If switch K03007 is on, the query goes through ReportSwitchHelper. Any exception, a
            // disabled switch or a null result falls back to running the stored procedure through
            // dbHelper.
            try
            {
                if (CarpaServer.Help.ReportSwitchHelper.Switch("K03007"))
                    dt = CarpaServer.Help.ReportSwitchHelper.Exec("K03007", "Web_InOutStockTotalBase", queryParams, false);
                else
                    byEngine = true;
            }
            catch
            {
                byEngine = true;
            }
            if (byEngine || dt == null)
                return dbHelper.ExecuteProcedure("Web_InOutStockTotalBase", queryParams);
            else return dt;

        }
        #region IPagerDataColumnExpand 成员

        /// <summary>
        /// Each column from the start index to TableColumnCount is summed, except the
        /// unit-of-measure column.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        { 
            DataTable dt = QueryData;                    
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                if (String.Equals(dt.Columns[i].ColumnName, "计量单位"))
                {
                    continue;
                }
                items.Add(dt.Columns[i].ColumnName);                
            } 
            //增加统计项客户数量
            items.Add("_customercount", StockUtils.GetUserManBaseCount(UserInfo.UserID, "K",
                     UserInfo.PublicManKty, queryParams.GetValue<string>("stypeid")));

        }
        /// <summary>
        /// Groups the dynamic columns four at a time under one caption. For example, a column named
        /// "A仓数量" at index 5 gives the caption "A仓" and the fields "A仓数量", "A仓入库", "A仓出库" and
        /// "A仓库存".
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = QueryData;  
            info.Name = "Customer";
            //根据进销存调出库存配置的单据类型及字段控制
            bool showin = true;
            bool showout = true;
            bool showstock = true;
            bool showNqty = true;  //期初库存是否显示
            // The display flags default to true and change only in reporting mode, where a
            // configuration value of "0" hides that field.
            if (IsReporting)
            {
                DataRow dr = StockUtils.GetKinOutStockConfig();
                if (dr != null)
                {
                    if (dr["showinstock"].ToString() == "0")
                        showin = false;
                    if (dr["showoutstock"].ToString() == "0")
                        showout = false;
                    if (dr["showstock"].ToString() == "0")
                        showstock = false;
                    if (dr["shownqty"].ToString() == "0")
                        showNqty = false;
                }
            }
            //-----end----------------------------------------           
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i = i + 4)
            {
                string columnName = dt.Columns[i].ColumnName;
                // Dropping the last two characters removes the four-character field suffix's first
                // part (for example "数量") to leave the group caption.
                columnName = columnName.Substring(0, columnName.Length - 2);
                // A caption already present, or an empty one, is skipped so each group is added
                // once.
                if (info.Captions.Contains(columnName) || string.Equals(columnName, string.Empty))
                {
                    continue;
                }
                info.Captions.Add(columnName);
                if (showNqty) info.DataFields.Add(columnName + "数量");
                if (showin) info.DataFields.Add(columnName + "入库");
                if (showout) info.DataFields.Add(columnName + "出库");
                if (showstock) info.DataFields.Add(columnName + "库存");
            }
        }
        #endregion
    }
}
