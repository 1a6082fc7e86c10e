/*
 * Runs the stored procedure Web_CombinationSaleOrderCollectQuery for a paged sale-order summary
 * report. It then adds readable multi-unit quantity text and unit prices to each returned row. The
 * constructor fills the shared queryParams with defaults and the current operator. DoQuery sends
 * those parameters to the procedure and passes the result through GetResultTable. That method
 * picks the local convertMethod or StockUtils.convertMethod for the unit text, depending on the
 * "flag" parameter. AddSummaryItems names the columns that get totals.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Stock;
using System.Text.RegularExpressions;
using Carpa.Web;

namespace CarpaServer.Vch.Combination
{
    [Serializable]
    public class saleOrderCollectDataSource : XWDbPagerDataSource
    {
        /// 默认初始化数据类
        public saleOrderCollectDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept as is, so the defaults below are written into
            // that same object.
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;//当前操作员
            // Each filter key gets a default through CheckSetValue, so the procedure call always
            // receives the same set of parameter names.
            queryParams.CheckSetValue("stypeid", "");              //供应商编码
            queryParams.CheckSetValue("btypeid", "");              //往来单位
            queryParams.CheckSetValue("ktypeid", "");              //供应商末级
            queryParams.CheckSetValue("etypeid", "");              //往来单位末级
            queryParams.CheckSetValue("ptypeid", "");              //货品编码
            queryParams.CheckSetValue("dtypeid", "");              //仓库编码
            queryParams.CheckSetValue("startdate", "");            //开始时间
            queryParams.CheckSetValue("enddate", "");              //结束时间
            queryParams.CheckSetValue("includestop", 0);           //包含停用供应商0(默认) 1:不包含
            // Both sides are lowered, so the product name match ignores case. For V3 the stypeid
            // filter is forced to "00000", replacing any value the caller sent.
            if (AppUtils.productName.ToLower() == "V3".ToLower())
            {
                queryParams["stypeid"] = "00000";
            }
            // A caller's unitconvert is read as a string with "3" as fallback. When the key is
            // missing it becomes "3".
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";//配置项
        }

        /// <summary>
        /// 按供应商横向汇总分析表
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The dbHelper argument is not used; the procedure runs through AppUtilsFunction with
            // the shared queryParams.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_CombinationSaleOrderCollectQuery", queryParams));
        }

        /// <summary>
        /// 汇总列 HZColumn
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These names must match columns returned by the procedure, or the summary has nothing
            // to total.
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("reachqty");
            items.Add("reachtotal");
            items.Add("reachtaxtotal");
            items.Add("customertotal");

            items.Add("notqty");
            items.Add("nottotal");
            items.Add("nottaxtotal");

            items.Add("orderqty");
            items.Add("ordertotal");
            items.Add("ordertaxtotal");

            items.Add("overqty");
            items.Add("overtotal");
            items.Add("overtaxtotal");
        }

        /// <summary>
        /// 生成辅助单位信息,价格
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            bool douunit = UserConfig.DoubleUnit;//同时使用单位进行计价
            // The five new columns map in order to qty, reachqty, notqty, orderqty and overqty.
            dt.Columns.Add("assistunit1", typeof(string));
            dt.Columns.Add("assistunit2", typeof(string));
            dt.Columns.Add("assistunit3", typeof(string));
            dt.Columns.Add("assistunit4", typeof(string));
            dt.Columns.Add("assistunit5", typeof(string));

            String unit1, unit2;
            decimal unitrate = 0;

            foreach (DataRow row in dt.Rows)
            {
                unit1 = row["unit1"].ToString();//主单位
                unit2 = row["unit2"].ToString();//辅单位
                // A null rate becomes 0, which sends the row to the branch without an assist unit.
                unitrate = (row["unitrate1"] == DBNull.Value ? 0 : Convert.ToDecimal(row["unitrate1"])).ToTranslateRatee();//换算率

                // A row gets unit text and prices only when both unit names are non-empty and the
                // rate is non-zero.
                if (unit2 != "" && unit1 != "" && unitrate != 0)//有辅单位
                {
                    // Flag 0 uses this class's convertMethod; any other flag value uses the
                    // StockUtils version with the same arguments.
                    if (queryParams.GetValue<int>("flag") == 0)
                    {
                        // An empty or zero quantity gives empty text rather than a "0" with a
                        // unit.
                        row["assistunit1"] = string.IsNullOrEmpty(row["qty"].ToString()) || Convert.ToDecimal(row["qty"]) == 0 ? "" : convertMethod(Convert.ToDecimal(row["qty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit2"] = string.IsNullOrEmpty(row["reachqty"].ToString()) || Convert.ToDecimal(row["reachqty"]) == 0 ? "" : convertMethod(Convert.ToDecimal(row["reachqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit3"] = string.IsNullOrEmpty(row["notqty"].ToString()) || Convert.ToDecimal(row["notqty"]) == 0 ? "" : convertMethod(Convert.ToDecimal(row["notqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit4"] = string.IsNullOrEmpty(row["orderqty"].ToString()) || Convert.ToDecimal(row["orderqty"]) == 0 ? "" : convertMethod(Convert.ToDecimal(row["orderqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit5"] = string.IsNullOrEmpty(row["overqty"].ToString()) || Convert.ToDecimal(row["overqty"]) == 0 ? "" : convertMethod(Convert.ToDecimal(row["overqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                    }
                    else
                    {
                        row["assistunit1"] = string.IsNullOrEmpty(row["qty"].ToString()) || Convert.ToDecimal(row["qty"]) == 0 ? "" : StockUtils.convertMethod(Convert.ToDecimal(row["qty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit2"] = string.IsNullOrEmpty(row["reachqty"].ToString()) || Convert.ToDecimal(row["reachqty"]) == 0 ? "" : StockUtils.convertMethod(Convert.ToDecimal(row["reachqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit3"] = string.IsNullOrEmpty(row["notqty"].ToString()) || Convert.ToDecimal(row["notqty"]) == 0 ? "" : StockUtils.convertMethod(Convert.ToDecimal(row["notqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit4"] = string.IsNullOrEmpty(row["orderqty"].ToString()) || Convert.ToDecimal(row["orderqty"]) == 0 ? "" : StockUtils.convertMethod(Convert.ToDecimal(row["orderqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        row["assistunit5"] = string.IsNullOrEmpty(row["overqty"].ToString()) || Convert.ToDecimal(row["overqty"]) == 0 ? "" : StockUtils.convertMethod(Convert.ToDecimal(row["overqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                    }

                    // The price columns are not added here, so they must already come from the
                    // procedure. A zero or empty qty gives price 0 instead of dividing by zero.
                    // With total 120 and qty 10 the price is 12, before any rounding done by
                    // ToTotal and ToQty.
                    row["price"] = string.IsNullOrEmpty(row["qty"].ToString()) || Convert.ToDecimal(row["qty"]) == 0 ? 0 : Convert.ToDecimal(row["total"]).ToTotal() / Convert.ToDecimal(row["qty"]).ToQty();
                    row["reachprice"] = string.IsNullOrEmpty(row["reachqty"].ToString()) || Convert.ToDecimal(row["reachqty"]) == 0 ? 0 : Convert.ToDecimal(row["reachtotal"]).ToTotal() / Convert.ToDecimal(row["reachqty"]).ToQty();
                    row["notprice"] = string.IsNullOrEmpty(row["notqty"].ToString()) || Convert.ToDecimal(row["notqty"]) == 0 ? 0 : Convert.ToDecimal(row["nottotal"]).ToTotal() / Convert.ToDecimal(row["notqty"]).ToQty();
                    row["orderprice"] = string.IsNullOrEmpty(row["orderqty"].ToString()) || Convert.ToDecimal(row["orderqty"]) == 0 ? 0 : Convert.ToDecimal(row["ordertotal"]).ToTotal() / Convert.ToDecimal(row["orderqty"]).ToQty();
                    row["overprice"] = string.IsNullOrEmpty(row["overqty"].ToString()) || Convert.ToDecimal(row["overqty"]) == 0 ? 0 : Convert.ToDecimal(row["overtotal"]).ToTotal() / Convert.ToDecimal(row["overqty"]).ToQty();
                }
                else//无辅单位
                {
                    // Rows without an assist unit get blank text and zero prices, overwriting
                    // whatever prices the procedure returned.
                    row["assistunit1"] = "";
                    row["assistunit2"] = "";
                    row["assistunit3"] = "";
                    row["assistunit4"] = "";
                    row["assistunit5"] = "";
                   
                    row["price"] = 0;
                    row["reachprice"] = 0;
                    row["notprice"] = 0;
                    row["orderprice"] = 0;
                    row["overprice"] = 0;
                }
            }
            return dt;
        }

        /// <summary>
        /// 辅单位转换机制多单位转换自定义函数 用stockutil里的
        /// </summary>
        private string convertMethod(decimal qty, decimal unitrate, string unit1, string unit2)
        {
            // Here qty is counted in unit2, and unitrate is the number of unit1 in one unit2. The
            // result is a whole unit2 count followed by any remainder in unit1.
            decimal temp = 0;
            decimal temp1 = 0;
            string strqty = string.Empty;

            // When both unit names are equal, no split is done; zero is shown with unit1 and any
            // other value with unit2.
            if (unit1 == unit2)//计量单位相同的直接显示整数
            {
                if (qty == 0)
                    strqty = "0" + unit1;
                else
                    strqty = MyFormat(qty) + unit2;
            }
            else//计量单位不同的且正整数直接显示整数
            {
                // The regex accepts only a non-zero integer, optionally negative, as written by
                // MyFormat. So 3.000 shows as "3" plus unit2.
                if (System.Text.RegularExpressions.Regex.IsMatch(MyFormat(qty), @"^-?[1-9]\d*$") && Math.Abs(qty) != 0)
                {
                    strqty = MyFormat(qty) + unit2;
                }
                else if (Math.Abs(qty) < 1 && Math.Abs(qty) > 0)
                {
                    // Amounts below one unit2 are shown wholly in unit1. For example, qty 0.5 at
                    // rate 12 gives 6 unit1, after FormatNumberZeroQty is applied with 2 places.
                    temp = qty * unitrate;
                    strqty = Convert.ToDecimal(AppUtils.FormatNumberZeroQty(MyFormat(temp), 2)) + unit1;
                }
                else if (Math.Abs(qty) > 1)
                {
                    // The whole part stays in unit2 and the fraction is converted to unit1. For
                    // example, qty 2.5 at rate 12 gives 2 and 0.5 × 12 = 6, shown as "2" unit2
                    // then "6" unit1.
                    temp1 = Math.Truncate(qty);
                    temp = Convert.ToDecimal(AppUtils.FormatNumberZeroQty((qty - temp1) * unitrate, 2));
                    // If the converted remainder comes out as zero, only the whole unit2 part is
                    // shown.
                    if (temp == 0)
                        strqty = MyFormat(temp1) + unit2;
                    else
                        strqty = MyFormat(temp1) + unit2 + Convert.ToDecimal(MyFormat(temp)) + unit1;
                }
                else if (Math.Abs(qty) == 0)
                {
                    // Zero is reached only when qty is not an integer match, and is shown with
                    // unit1.
                    strqty = "0" + unit1;
                }
            }
            return strqty;
        }

        /// <summary>
        /// 格式化输出数字
        /// </summary>
        private static string MyFormat(decimal number)
        {
            string str = string.Empty;
            // The split uses the decimal's ToString under the current culture, so trailing zeros
            // are removed only when '.' is the separator.
            string[] str1 = number.ToString().Split('.');

            // A value with no fraction, or only zeros after the point, keeps just the integer
            // part. For example, 3.00 gives "3" and 2.500 gives "2.5".
            if ((str1.Length == 2 && str1[1].ToString().TrimEnd('0').Length == 0) || str1.Length == 1)
                str = str1[0];
            else
                str = str1[0] + "." + str1[1].TrimEnd('0');
            return str;
        }
    }
}
