/*
 * Builds a month-by-month sale or purchase report for a grid pager. The constructor writes fixed
 * paging and unit parameters. DoQuery picks one of four stored procedures by flag and queryType
 * and runs it. AddSummaryItems and ExpandColumn then read the resulting table. Both of them read
 * and overwrite cCustomerColumnStartIndex, so the start column one uses can depend on whether the
 * other ran first.
 */
using System;
using System.Linq;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Stat
{
    [Serializable]
    public class FillCgMonthFxDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Zero-based index of the first per-customer column; AddSummaryItems and ExpandColumn
        /// reassign it according to queryType and flag.
        /// </summary>
        private int cCustomerColumnStartIndex = 4;

        public FillCgMonthFxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's hash object is used directly, so the defaults below are written into it
            // and replace any values it already held for these keys.
            this.queryParams = pageParams;
            queryParams["Flag"] = "ZH";
            queryParams["mPageNo"] = 1;
            queryParams["mSize"] = 12;
            queryParams["IsPrint"] = 0;
            queryParams["bPageNo"] = 1;
            queryParams["bSize"] = 14;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["unitconvert"] = 3;


            // A sorted sale report raises mSize from 12 to 999999, so the procedure returns
            // everything in one page.
            if ( ( ( queryParams["flag"].ToString() == "sale" )
                        && ( queryParams.GetValue<bool>( "sort" ) ) ) )
            {
                queryParams["mSize"] = 999999;
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string storedProName = string.Empty;
            // A sale with queryType "p" selects the PType sale procedure. Any other flag is
            // treated as purchase, and any queryType other than "p" selects a BType procedure.
            if (queryParams["flag"].ToString() == "sale")
            {
                if (queryParams["queryType"].ToString() == "p")
                {
                    storedProName = "Web_SalePTypeMonthReport";
                }
                else
                {
                    storedProName = "Web_SaleBTypeMonthReport";
                }
            }
            else
            {
                if (queryParams["queryType"].ToString() == "p")
                {
                    storedProName = "Web_BuyPTypeMonthReport";
                }
                else
                {
                    storedProName = "Web_BuyBTypeMonthReport";
                }

            }
            // Report output sets both page sizes to 999999 and sets IsPrint. These writes stay in
            // queryParams, so later reads, such as mPageNo in AddSummaryItems, see page 1.
            if (IsReporting)
            {
                queryParams["mPageNo"] = 1;
                queryParams["mSize"] = 999999;
                queryParams["IsPrint"] = 1;

                queryParams["bPageNo"] = 1;
                queryParams["bSize"] = 999999;
                return dbHelper.ExecuteProcedure(storedProName, queryParams);
            }
            else
            {
                DataTable dt = dbHelper.ExecuteProcedure(storedProName, queryParams);
                return dt;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            if (queryParams["queryType"].ToString() == "p")
            {
                cCustomerColumnStartIndex = 9;
            }

            DataTable data = QueryData;
            // Summaries start one column before the customer start index: the default 4 gives
            // index 3, and queryType "p" gives 8. Columns whose names contain the unit-of-measure
            // or custom auxiliary quantity markers are left out.
            for (int i = cCustomerColumnStartIndex - 1; i < base.TableColumnCount; i++)
            {
                if (data.Columns[i].ColumnName.Contains("计量单位") || data.Columns[i].ColumnName.Contains("自定义辅助数量"))
                {
                    continue;
                }
                items.Add(data.Columns[i].ColumnName);
            }
           // An extra item keyed _customercount takes its value from StatUtils.GetTwoDateMonth,
           // which is given both dates as strings and the current mPageNo.
           items.Add("_customercount", StatUtils.GetTwoDateMonth(CarpaServer.Utils.StringHelper.DateToStr(queryParams["startDate"]), CarpaServer.Utils.StringHelper.DateToStr(queryParams["endDate"]), Convert.ToInt32(queryParams["mPageNo"])));
        }

      
        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable data = QueryData;
            info.Name = "Customer";
            // step is the number of columns per customer. It is 4 from index 9 for product sale, 3
            // from index 9 for product purchase, and 3 from index 6 for customer sale. For
            // customer purchase it is 2, starting at the field's current value.
            int step = 3;
            if (queryParams["queryType"].ToString() == "p")
            {
                if (queryParams["flag"].ToString() == "sale")
                    step = 4;
                else step = 3;
                cCustomerColumnStartIndex = 9;
            }
            else
            {
                if (queryParams["flag"].ToString() == "sale")
                {
                    cCustomerColumnStartIndex = 6;
                }
                else
                {
                    step = 2;
                }
            }
            for (int i = cCustomerColumnStartIndex; i < base.TableColumnCount; i += step)
            {
                string columnName = data.Columns[i].ColumnName;
                // Dropping the last two characters strips the field suffix, so a column "ABC数量"
                // gives the caption "ABC". A caption already added is skipped, so each customer
                // appears once.
                columnName = columnName.Substring(0, columnName.Length - 2);
                if (info.Captions.Contains(columnName)) 
                {
                }
                else
                {
                    info.Captions.Add(columnName);

                    // Data fields are rebuilt from the caption. Quantity and amount are always
                    // added. Floating quantity is added for products with DoubleUnit, collection
                    // amount for customer sales, and custom auxiliary quantity for product sales
                    // with DoubleUnit.
                    info.DataFields.Add(columnName + "数量");
                    if (queryParams["queryType"].ToString() == "p" && UserConfig.DoubleUnit)
                    {
                        info.DataFields.Add(columnName + "浮动数量");
                    }
                    info.DataFields.Add(columnName + "金额");

                    if ((queryParams["queryType"].ToString() == "b" && queryParams["flag"].ToString() == "sale"))
                    {
                        info.DataFields.Add(columnName + "回款金额");
                    }
                    if ((queryParams["queryType"].ToString() == "p" && queryParams["flag"].ToString() == "sale") && UserConfig.DoubleUnit)
                    {
                        info.DataFields.Add(columnName + "自定义辅助数量");
                    }
                }
            }
        }       

    }
}
