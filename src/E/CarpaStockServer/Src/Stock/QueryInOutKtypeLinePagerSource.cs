/*
 * Builds a paged in/out stock summary whose columns after the first five are generated per group
 * by the stored procedure. The constructor fixes the paging and filter defaults. DoQuery adds the
 * bill types and, when reporting, fetches all rows in a single page. AddSummaryItems totals the
 * dynamic columns and asks a second procedure for a group count. ExpandColumn reads the same
 * dynamic columns in runs of four to build one caption per group with up to four data fields under
 * it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using Carpa;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.WebMethod;
using Carpa.Web.Framework;
using Carpa.Web.Index;

namespace CarpaServer.Stock
{
    [Serializable]
    public class QueryInOutKtypeLinePagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Columns 0–4 are fixed, and dynamic per-group columns begin at this index in both
        /// AddSummaryItems and ExpandColumn.
        /// </summary>
        private const int cCustomerColumnStartIndex = 5;
        public QueryInOutKtypeLinePagerSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;
            this.queryParams = pageParams;
            // Defaults are page 1 with 10 rows, and ktypeid is cleared, so any ktypeid passed in
            // by the page is discarded.
            this.queryParams["intBpageNo"] = 1;
            this.queryParams["strShowStock"] = 1;
            this.queryParams["intPageRow"] = 10;
            this.queryParams["chvOperator"] = UserInfo.UserID;
            this.queryParams["ktypeid"] = "";
            this.queryParams["flag"] = "0";
            this.queryParams["Button"] = "0";
            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            this.queryParams["ncount"] = 0;
            this.queryParams["unitconvert"] = 3;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            string billtypes;
            DataRow row = StockUtils.GetKinOutStockConfig();
            // When no config row exists, a fixed list of bill type codes is sent instead.
            if (row == null)
                billtypes = "34,45,215,14,17,21,16,126,142,144,161,160,173,188,201,11,305,6,9,-17,-21,-16,139,140,146,-161,-160,174,168,-166,-172,183,187,202,400,401,402,403";
            else
                billtypes = row["billtypes"].ToString();
            this.queryParams["billtypes"] = billtypes;
            // When reporting, the query asks for page 1 with 9999999 rows so that the report gets
            // the whole result at once.
            if (IsReporting)
            {
                this.queryParams["intBpageNo"] = 1;
                this.queryParams["intPageRow"] = 9999999;
            }
            return dbHelper.ExecuteProcedure("Web_InOutStockTotal", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = this.QueryData;
            // Every dynamic column is totalled except "计量单位", which is skipped.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                if (string.Equals(dt.Columns[i].ColumnName, "计量单位"))
                    continue;
                items.Add(dt.Columns[i].ColumnName);
            }
            // A second procedure runs on the same parameters, and its output ncount becomes the
            // _customercount summary value.
            IHashObject value = AppUtilsFunction.ExecuteOutputParameterProcedure("Web_InOutStockTotalCalStock", this.queryParams);
            items.Add("_customercount", Convert.ToInt32(value["ncount"]));
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = this.QueryData;
            info.Name = "Customer";
            bool bShowIn = true, bShowOut = true, bShowStock = true;
            bool bShowQty = true;
            DataRow drConfig;
            // The show/hide settings apply only when reporting and only when a config row exists.
            // A config value of "0" hides that field kind, and anything else leaves it shown.
            if (IsReporting)
            {
                drConfig = StockUtils.GetKinOutStockConfig();
                if (drConfig != null)
                {
                    if (drConfig["showinstock"].ToString() == "0")
                        bShowIn = false;
                    if (drConfig["showoutstock"].ToString() == "0")
                        bShowOut = false;
                    if (drConfig["showstock"].ToString() == "0")
                        bShowStock = false;
                    if (drConfig["shownqty"].ToString() == "0")
                        bShowQty = false;
                }
            }
            // Columns are taken in steps of four, so with TableColumnCount 13 only indexes 5 and 9
            // are read. The procedure must return each group as four adjacent columns.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i += 4)
            {

                string caption = dt.Columns[i].ColumnName;
                // Dropping the last two characters turns a column such as "Main数量" into the
                // caption "Main", and the data field names are rebuilt from that caption.
                caption = caption.Substring(0, caption.Length - 2);
                // Duplicate captions and columns whose names are only two characters long are
                // skipped.
                if (info.Captions.Contains(caption) || string.Equals(caption, string.Empty))
                    continue;
                info.Captions.Add(caption);
                if (bShowQty)
                    info.DataFields.Add(caption + "数量");
                if (bShowIn)
                    info.DataFields.Add(caption + "入库");
                if (bShowOut)
                    info.DataFields.Add(caption + "出库");
                if (bShowStock)
                    info.DataFields.Add(caption + "库存");
            }
        }
    }
}
