/*
 * Supplies the stock loss detail report, whose warehouse columns are expanded at run time. The
 * constructor fills default filters, and DoQuery passes them to Web_QueryFactStockDiscDetail as
 * they are. AddSummaryItems and ExpandColumn both scan the result columns from index 7.
 * Warehouse-name columns give captions, while the other columns give totals and data fields.
 */
using System.Data;
using System.Linq;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 实物库存折亏明细表
    /// </summary>
    ///
    [System.Serializable]
    public class FactStocksDiscDetailDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        private const int cCustomerColumnStartIndex = 7;

        [System.NonSerialized]
        private DataTable table;

        public FactStocksDiscDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;

            this.queryParams = pageParams;
            // operatorID is always overwritten. The other filters are set through CheckSetValue,
            // and a missing ptypecategoryid becomes an empty string.
            queryParams["operatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("ktypeid", "");
            queryParams.CheckSetValue("ptypeid", "");
            queryParams.CheckSetValue("unitconvert", "3");
            queryParams.CheckSetValue("EntryCode", "");
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("FullName", "");
            queryParams.CheckSetValue("showzeroqty", 0);
            queryParams.CheckSetValue("sort", "");
            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryFactStockDiscDetail", queryParams);

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dtS = this.QueryData;

            items.Add("sumqty");
            items.Add("sumnqty");

            int i = cCustomerColumnStartIndex;
            while (i < this.TableColumnCount)
            {
                // Columns whose names contain 仓库名称 get no total; every other column from index 7
                // does.
                if (dtS.Columns[i].ColumnName.Contains("仓库名称"))
                {
                }
                else
                    items.Add(dtS.Columns[i].ColumnName);
                i++;
            }
        }


        public void ExpandColumn(Carpa.Web.Script.ColumnExpandInfo info)
        {
            DataTable dtS = this.QueryData;
            info.Name = "Customer";
            int i = cCustomerColumnStartIndex;
            while (i < this.TableColumnCount)
            {
                string s = dtS.Columns[i].ColumnName; ;
                if (s.Contains("仓库名称"))
                {//仓库列
                    // Cuts out the third and fourth characters, so "ABCDEF" gives "ABEF"; s must
                    // be at least four characters long.
                    string hd = s.Substring(0, 2) + s.Substring(4);
                    if (info.Captions.Contains(hd))
                    {
                        // A duplicate caption skips the whole column, so it adds no data field
                        // either.
                        i++;
                        continue;//去掉重复列名
                    }
                    info.Captions.Add(hd);
                }

                // StocknQty columns are shown unless this is a report with double units off.
                if (s.Contains("StocknQty"))
                {
                    if (UserConfig.DoubleUnit || !this.IsReporting)
                    {
                        info.DataFields.Add(s);
                    }
                }
                else
                    info.DataFields.Add(s);

                i++;
            }
        }
    }



}
