/*
 * Builds a chart that compares sales over several date ranges. The constructor defaults the
 * measure to quantity and refreshes at once. DoRefresh turns the date parameters into one
 * comma-separated chvDate string, or an empty one, depending on chvFlag, and runs
 * Web_SaleCurrentChartQuery. It then adds one chart series per product id in ptypeid.
 * FillChartItem takes the rows of one product and plots querytime against the quantity, sales
 * amount or cost column chosen by "type", the same key SetChartParams uses for the Y-axis title.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 销售同期分析图表数据功能。
    /// </summary>
    [Serializable]
    public class SaleCurrentChartDataSource : ChartDataSource, IChartParamsInit
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SaleCurrentChartDataSource(IHashObject pageParams) : base(true)
        {
            queryParams = pageParams;
            // The measure is overwritten here, so every new instance starts with quantity whatever
            // the caller passed. DoRefresh has to come after this because it reads the hash set up
            // above.
            queryParams["type"] = "数量";
            DoRefresh();
        }

        void IChartParamsInit.SetChartParams(ChartParams chartParams)
        {
            chartParams.AxisYTitle = queryParams["type"].ToString();
        }

        /// <summary>
        /// 刷新数据功能。
        /// </summary>
        protected override void DoRefresh()
        {
            string chvDate = string.Empty;
            // With chvFlag "1", up to six numbered range pairs are read, and a pair is kept only
            // when both of its ends are non-empty. For example, ranges 1 and 3 filled with range 2
            // empty give "s1,e1,s3,e3".
            if (queryParams["chvFlag"].ToString() == "1")
            {
                for (int i = 1; i <= 6; i++)
                {
                    // Each date is rewritten in place through StringHelper.DateToStr before the
                    // emptiness check, so the hash holds the converted strings afterwards.
                    queryParams["startDate" + i] = StringHelper.DateToStr(queryParams["startDate" + i], string.Empty);
                    queryParams["endDate" + i] = StringHelper.DateToStr(queryParams["endDate" + i], string.Empty);
                    if (!string.IsNullOrEmpty(queryParams["startDate" + i] as string)
                        && !string.IsNullOrEmpty(queryParams["endDate" + i] as string))
                    {
                        chvDate += queryParams["startDate" + i] + "," + queryParams["endDate" + i] + ",";
                    }
                }
                // Every kept pair appends a trailing comma, and cutting at the last comma removes
                // it. When no pair was kept, the string stays empty and is left as it is.
                int lastComma = chvDate.LastIndexOf(",");
                if (lastComma >= 0)
                    chvDate = chvDate.Substring(0, lastComma);
                queryParams["chvDate"] = chvDate;
            }
            // With flag "2" the date list is sent empty. Any other flag leaves whatever chvDate
            // the hash already holds.
            if (queryParams["chvFlag"].ToString() == "2")
            {
                queryParams["chvDate"] = "";
            }

            // Existing series are cleared so that a refresh replaces the chart instead of
            // appending to it.
            ClearItems();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The procedure receives chvFlag plus one as a string, so flag "1" is sent as "2".
                // Convert.ToInt16 throws if chvFlag is not numeric.
                DataTable dt = dbHelper.ExecuteProcedure("Web_SaleCurrentChartQuery",queryParams["chvDate"]
                        ,queryParams["ptypeid"],queryParams["btypeid"]
                        ,queryParams["etypeid"],queryParams["ktypeid"]
                       ,UserInfo.UserID,Convert.ToString(Convert.ToInt16(queryParams["chvFlag"]) + 1),queryParams["stypeid"]);
                string ptypeids = queryParams["ptypeid"].ToString();
                // An empty product filter becomes the single id "00000", labelled as all products,
                // and FillChartItem then plots only the rows whose typeid is "00000".
                if (string.IsNullOrEmpty(ptypeids)) {
                    ptypeids = "00000";
                }
                string[] ar = ptypeids.Split(',');
                for (int i=0;i<ar.Length;i++) {
                    string show = ar[i] == "00000" ? "全部商品" : AppUtils.GetBaseFullName("ptype", ar[i]);
                    // dt.Select() with no filter returns every row, so the whole table is scanned
                    // once per product id and FillChartItem keeps the matching rows.
                    FillChartItem(AddItem(show),dt.Select(),ar[i]);
                }
            }
            
        }

        /// <summary>
        /// 填写图表坐标
        /// </summary>
        /// <param name="chartItem"></param>
        /// <param name="rows"></param>
        private void FillChartItem(ChartItem chartItem, DataRow[] rows,string ptypeid)
        {
            foreach (DataRow row in rows)
            {
                if (row["typeid"].ToString() == ptypeid)
                {
                    // Any type other than quantity or sales amount falls through to the cost total
                    // column.
                    if (queryParams["type"].ToString() == "数量")
                    {
                        chartItem.AddCoordinate(row["querytime"].ToString(), Convert.ToDecimal(row["sum_qty"]));
                    }
                    else if (queryParams["type"].ToString() == "销售金额")
                    {
                        chartItem.AddCoordinate(row["querytime"].ToString(), Convert.ToDecimal(row["sum_total"]));
                    }
                    else
                    {
                        chartItem.AddCoordinate(row["querytime"].ToString(), Convert.ToDecimal(row["sum_costtotal"]));
                    }
                }
            }
        }
    }
}
