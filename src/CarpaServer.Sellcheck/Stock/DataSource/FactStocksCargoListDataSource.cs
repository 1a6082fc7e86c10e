/*
 * Feeds a paged product stock report whose per-warehouse columns are expanded at run time. The
 * constructor fixes several query filters, and DoQuery runs Web_QueryFactStocksCargoList with wide
 * page sizes. It goes through ReportSwitchHelper when switch K03005 is on, and falls back to
 * dbHelper when the switch is off, the call throws or no table comes back. Output parameters land
 * in data, and the ptypeid column is dropped. AddSummaryItems and ExpandColumn then read the
 * column pairs from index 8, so both depend on DoQuery having run.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Help;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 商品进销存
    /// </summary>
    [System.Serializable]
    public class FactStocksCargoListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Output parameters from the procedure; AddSummaryItems reads colCount from here, so it is
        /// empty until DoQuery has run.
        /// </summary>
        [NeedSerialized]
        private IHashObject data = new HashObject();

        public FactStocksCargoListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;
            this.queryParams = pageParams;

            // These entries are overwritten with fixed values, replacing whatever the caller put
            // in pageParams.
            queryParams["intBpageNo"] = 1;
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["ptypeid"] = UserInfo.PublicManPty;
            queryParams.CheckSetValue("stypeid", "");
            queryParams["unitconvert"] = 3;
            queryParams["colcount"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A huge page size makes the procedure return every row in one call, while StockPageNo
            // and StockPageRows page separately.
            queryParams["PageRows"] = 9999999;
            queryParams["StockPageRows"] = 10;
            queryParams["GoPageNo"] = 1;
            queryParams["Flag"] = 1;
            queryParams["Index"] = 1;
            queryParams["Sort"] = "ASC";//排序方式为升序

            queryParams.CheckSetValue("ptypeid", UserInfo.PublicManPty);

            queryParams["StockPageNo"] = queryParams["intBpageNo"];
            queryParams["srcKTypeId"] = queryParams["ktypeid"];

            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);
            string procname = "Web_QueryFactStocksCargoList";
            // A report needs every stock page at once, so it asks for page 1 with a huge page
            // size.
            if (IsReporting)
            {
                queryParams["StockPageNo"] = 1;
                queryParams["StockPageRows"] = 9999999;
            }

            // Set when the direct dbHelper call must be used instead of the switch route.
            bool flag = false;

            DataTable dt = null;
            try
            {
                if (ReportSwitchHelper.Switch("K03005"))
                    dt = ReportSwitchHelper.Exec("K03005", procname, out data, queryParams, false);
                else
                    flag = true;
            }
            catch
            {
                flag = true;
            }
            // The fallback also covers a null table from the switch route, so dt is never null
            // past this point.
            if (flag || dt == null)
                dt = dbHelper.ExecuteProcedureAndOutputParameter(procname, out data, queryParams);

            //去除不需要显示的字段
            dt.Columns.Remove("ptypeid");

            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dtS = this.QueryData;

            items.Add("总计实物库存");
            items.Add("总计浮动数量");

            // Every column from the start index onward gets a total, covering both halves of each
            // pair.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                items.Add(dtS.Columns[i].ColumnName);
            }

            items.Add("_customercount",data["colCount"]);
        }

        #region IPagerDataColumnExpand 成员
        /// <summary>
        /// Counted in the table after ptypeid has been removed.
        /// </summary>
        private const int cCustomerColumnStartIndex = 8;
        /// <summary>
        /// 扩展列
        /// </summary>
        /// <param name="info"></param>
        public void ExpandColumn(Carpa.Web.Script.ColumnExpandInfo info)
        {
            DataTable dtS = this.QueryData;

            info.Name = "Customer";
            int i = cCustomerColumnStartIndex;
            while (i < this.TableColumnCount)
            {
                string s = dtS.Columns[i].ColumnName;

                // Dropping the last four characters strips the 实物库存 or 浮动数量 suffix, so "X实物库存" and
                // "X浮动数量" both give "X". The Contains check then adds each caption once.
                s = s.Substring(0, s.Length - 4);
                if (!info.Captions.Contains(s))
                {
                    info.Captions.Add(s);
                    info.DataFields.Add(s + "实物库存");
                    // The 浮动数量 field is left out only in a report with double units off.
                    if (UserConfig.DoubleUnit || !this.IsReporting)
                    {
                        info.DataFields.Add(s + "浮动数量");
                    }
                }
                // Steps over the pair, which assumes the columns strictly alternate.
                i += 2;
            }


        }
        #endregion
    }
}
