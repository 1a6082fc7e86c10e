/*
 * Builds a report page that shows product sales by month, where each customer's figures appear as
 * expanded columns. `BrandMonthFXService` puts display flags and a `FillCgMonthLIstDataSource1`
 * into the page context. The data source copies the page parameters and fixes the paging sizes it
 * passes to `Web_SalePTypeMonthListReport`. Once the table has loaded, `AddSummaryItems` and
 * `ExpandColumn` both read the customer columns, starting at index 10.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data;
using Msnet;
using CarpaServer.Utils;
using CarpaServer.ExportExcel;
using CarpaServer.Vch;
using CarpaServer.Stat;
using CarpaServer.Ini;
using CarpaServer.Common;
namespace CarpaServer
{
    [NeedLogin]
    public class BrandMonthFXService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();


            // The data source is created before the flags below, and it receives the same
            // `PageParams` object that they read.
            this.Context["FillCgMonthListDataSource"] = new FillCgMonthLIstDataSource1(PageParams);

            String flag = PageParams["flag"].ToString();
            // The cost text is masked as "****" only on the purchase ("buy") view and only when
            // the user lacks `LIMIT_CHECKCOSTPRICE`; every other case gets an empty string.
            this.Context["passWordText"] = (flag == "buy" && !Limit.LIMIT_CHECKCOSTPRICE) ? "****" : "";

            // The assistant-quantity column is shown only when `queryType` is "p".
            this.Context["showQtyAssi"] = (PageParams["queryType"].ToString() == "p");

        }
    }

    /// <summary>
    /// Sets up the query parameters for the monthly procedure, chooses between full output and
    /// paged output, and turns the customer columns of the result into summary items and column
    /// groups.
    /// </summary>
    [Serializable]
    public class FillCgMonthLIstDataSource1 : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public FillCgMonthLIstDataSource1(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["Flag"] = "ZH"; //专用于存储过程判断处理 范围
            this.queryParams["mPageNo"] = 1; //月份页码
            this.queryParams["mSize"] = 12; //月份大小
            this.queryParams["IsPrint"] = 0; //不分页处理
            this.queryParams["bPageNo"] = 1; //客户页码
            this.queryParams["bSize"] = 14; //客户大小
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["unitconvert"] = 3;//采用规则一

            // A "00000" parent id stays in place unless a longer `ptypeid` is given on the
            // non-reporting path.
            this.queryParams["parid"] = "00000";
            //双单位，当按商品类型进行排序时，需要全部查出来后才能排序结束
            bool isType = this.queryParams["flag"].ToString() == "sale" && this.queryParams.GetValue<bool>("sort");
            if (isType)
            {
                // A size this large means the procedure returns every month in one page.
                this.queryParams["mSize"] = 999999; 
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string SpNAME = string.Empty;

            SpNAME = "Web_SalePTypeMonthListReport";

            // Reporting (print/export) overrides all four paging values so that every month and
            // every customer comes back at once.
            if (this.IsReporting)
            {
                this.queryParams["mPageNo"] = 1;    //月份页码
                this.queryParams["mSize"] = 999999; //月份大小
                this.queryParams["IsPrint"] = 1;    //分页
                this.queryParams["bPageNo"] = 1;    //客户页码
                this.queryParams["bSize"] = 999999; //客户大小

                return dbHelper.ExecuteProcedure(SpNAME, this.queryParams);
            }
            else
            {
                string ptparid = this.queryParams["ptypeid"].ToString();
                // The parent id is the product id minus its last five characters. For example,
                // "0000100003" becomes "00001". Ids of five characters or fewer keep the "00000"
                // default.
                if (ptparid.Length > 5)
                    this.queryParams["parid"] = ptparid.Substring(0, ptparid.Length - 5);
                DataTable dt = dbHelper.ExecuteProcedure(SpNAME, this.queryParams);
                return dt;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable table = this.QueryData;
            // Every column from index 10 onward is a per-customer figure and gets summed. The
            // columns before index 10 are fixed fields.
            for (int i = 10; i < this.TableColumnCount; i++)
            {
                items.Add(table.Columns[i].ColumnName);
            }
            // The customer-count slot holds the result of `StatUtils.GetTwoDateMonth` for the
            // start and end dates and the current month page number.
            items.Add("_customercount", StatUtils.GetTwoDateMonth(StringHelper.DateToStr(this.queryParams["startDate"]),
                StringHelper.DateToStr(this.queryParams["endDate"]), Convert.ToInt32(this.queryParams["mPageNo"])));

        }

        /// <summary>
        /// Groups the customer columns under one "Customer" heading. It reads every third column
        /// from index 10, cuts the two-character suffix to get the caption, and adds quantity and
        /// amount fields for that caption. It adds a floating-quantity field only when double units
        /// are on. For example, a column "North数量" gives the caption "North" and the fields
        /// "North数量", "North金额". Captions that were already added are skipped, so each caption
        /// appears only once.
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable table = this.QueryData;
            info.Name = "Customer";
            int cCustomerColumnStartIndex = 10;
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i += 3)
            {
                string name = table.Columns[i].ColumnName;
                name = name.Substring(0, name.Length - 2);
                if (info.Captions.Contains(name))
                    continue;

                info.Captions.Add(name);
                info.DataFields.Add(name + "数量");
                if (UserConfig.DoubleUnit)
                {
                    info.DataFields.Add(name + "浮动数量");
                }
                info.DataFields.Add(name + "金额");

            }
        }

    }
}
