/*
 * Builds the sales order summary report. The constructor fills in the query parameters, DoQuery
 * runs the Web_SaleOrderCollectQuery stored procedure with them, and GetResultTable then reworks
 * every returned row. That rework adds five text columns, one for each quantity group (qty,
 * reachqty, notqty, orderqty, overqty), showing the quantity in mixed units. It also recomputes
 * each group's price from its total and quantity. The flag parameter decides whether the local
 * convertMethod or StockUtils.convertMethod builds the unit text, and AddSummaryItems names the
 * columns to be summed.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Command;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using System.Text.RegularExpressions;
using CarpaServer.Stock;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 销售分组汇总报表
    /// </summary>
    [Serializable]
    public class saleOrderCollectDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Stores a reference to the caller's pageParams and writes into that same object. It
        /// stamps OperatorID with the current user's ID, then passes each filter id and date key to
        /// CheckSetValue with an empty-string default.
        /// </summary>
        public saleOrderCollectDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("btypeid", "");
            queryParams.CheckSetValue("ktypeid", "");
            queryParams.CheckSetValue("etypeid", "");
            queryParams.CheckSetValue("ptypeid", "");
            queryParams.CheckSetValue("dtypeid", "");

            queryParams.CheckSetValue("startdate", "");
            queryParams.CheckSetValue("enddate", "");

            // flag selects the unit converter used in GetResultTable: 0 picks the local
            // convertMethod, and any other value picks StockUtils.convertMethod.
            queryParams.CheckSetValue("flag", 0);
            queryParams.CheckSetValue("includestop", 0);

            // An existing unitconvert value is read as a string, with "3" as the GetValue default;
            // if the key is absent, it is set to "3".
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
        } 

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure's table must already hold unit1, unit2, unitrate1, each group's
            // quantity and total columns, and the five price columns. GetResultTable reads and
            // writes these by name, and a missing column throws.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_SaleOrderCollectQuery", queryParams));
        }
        /// <summary>
        /// Lists quantity, total and tax total for each of the five groups, plus customertotal.
        /// Price and assistunit columns are not included.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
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
        /// Changes the given table in place and returns it. assistunit1 through assistunit5 pair
        /// with qty, reachqty, notqty, orderqty and overqty, in that order.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            bool config = UserConfig.DoubleUnit;
            dt.Columns.Add("assistunit1", typeof(string));
            dt.Columns.Add("assistunit2", typeof(string));
            dt.Columns.Add("assistunit3", typeof(string));
            dt.Columns.Add("assistunit4", typeof(string));
            dt.Columns.Add("assistunit5", typeof(string));
            string unit1; string unit2;
            decimal unitrate = 0;
            foreach (DataRow pd in dt.Rows)
            {
                unit1 = pd["unit1"].ToString();
                unit2 = pd["unit2"].ToString();

                 // A DBNull rate becomes 0, which sends the row to the else branch so it gets
                 // blank unit text and zero prices.
                 unitrate = Convert.ToDecimal((pd["unitrate1"] == System.DBNull.Value) ? 0 : pd["unitrate1"]).ToTranslateRatee();

                if (unit2 != "" && unit1 != "" && unitrate !=0)
                {
                    if (queryParams.GetValue<int>("flag") == 0)
                    {
                        // A DBNull quantity prints as an empty string, so the IsNullOrEmpty test
                        // keeps Convert.ToDecimal from seeing it. A zero quantity also gives an
                        // empty cell rather than unit text.
                        pd["assistunit1"] = string.IsNullOrEmpty(pd["qty"].ToString()) || (Convert.ToDecimal(pd["qty"]) == 0) ? "" : convertMethod(Convert.ToDecimal(pd["qty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit2"] = string.IsNullOrEmpty(pd["reachqty"].ToString()) || (Convert.ToDecimal(pd["reachqty"]) == 0) ? "" : convertMethod(Convert.ToDecimal(pd["reachqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit3"] = string.IsNullOrEmpty(pd["notqty"].ToString()) || (Convert.ToDecimal(pd["notqty"]) == 0) ? "" : convertMethod(Convert.ToDecimal(pd["notqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit4"] = string.IsNullOrEmpty(pd["orderqty"].ToString()) || (Convert.ToDecimal(pd["orderqty"]) == 0) ? "" : convertMethod(Convert.ToDecimal(pd["orderqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit5"] = string.IsNullOrEmpty(pd["overqty"].ToString()) || (Convert.ToDecimal(pd["overqty"]) == 0) ? "" : convertMethod(Convert.ToDecimal(pd["overqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);

                    }
                    else
                    {
                        pd["assistunit1"] = string.IsNullOrEmpty(pd["qty"].ToString()) || (Convert.ToDecimal(pd["qty"]) == 0) ? "" : StockUtils.convertMethod(Convert.ToDecimal(pd["qty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit2"] = string.IsNullOrEmpty(pd["reachqty"].ToString()) || (Convert.ToDecimal(pd["reachqty"]) == 0) ? "" : StockUtils.convertMethod(Convert.ToDecimal(pd["reachqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit3"] = string.IsNullOrEmpty(pd["notqty"].ToString()) || (Convert.ToDecimal(pd["notqty"]) == 0) ? "" : StockUtils.convertMethod(Convert.ToDecimal(pd["notqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit4"] = string.IsNullOrEmpty(pd["orderqty"].ToString()) || (Convert.ToDecimal(pd["orderqty"]) == 0) ? "" : StockUtils.convertMethod(Convert.ToDecimal(pd["orderqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);
                        pd["assistunit5"] = string.IsNullOrEmpty(pd["overqty"].ToString()) || (Convert.ToDecimal(pd["overqty"]) == 0) ? "" : StockUtils.convertMethod(Convert.ToDecimal(pd["overqty"]).ToQty(), Convert.ToDecimal(unitrate).ToTranslateRatee(), unit1, unit2);                      
                    }

                    // Price is total divided by quantity; for example, total 120 and qty 8 give
                    // 15. An empty or zero quantity gives 0 instead of dividing by zero.
                    pd["price"] = string.IsNullOrEmpty(pd["qty"].ToString()) || (Convert.ToDecimal(pd["qty"]) == 0) ? 0 : Convert.ToDecimal(pd["total"]).ToTotal() / Convert.ToDecimal(pd["qty"]).ToQty();
                    pd["reachprice"] = string.IsNullOrEmpty(pd["reachqty"].ToString()) || (Convert.ToDecimal(pd["reachqty"]) == 0) ? 0 : Convert.ToDecimal(pd["reachtotal"]).ToTotal() / Convert.ToDecimal(pd["reachqty"]).ToQty();
                    pd["notprice"] = string.IsNullOrEmpty(pd["notqty"].ToString()) || (Convert.ToDecimal(pd["notqty"]) == 0) ? 0 : Convert.ToDecimal(pd["nottotal"]).ToTotal() / Convert.ToDecimal(pd["notqty"]).ToQty();
                    pd["orderprice"] = string.IsNullOrEmpty(pd["orderqty"].ToString()) || (Convert.ToDecimal(pd["orderqty"]) == 0) ? 0 : Convert.ToDecimal(pd["ordertotal"]).ToTotal() / Convert.ToDecimal(pd["orderqty"]).ToQty();
                    pd["overprice"] = string.IsNullOrEmpty(pd["overqty"].ToString()) || (Convert.ToDecimal(pd["overqty"]) == 0) ? 0 : Convert.ToDecimal(pd["overtotal"]).ToTotal() / Convert.ToDecimal(pd["overqty"]).ToQty();
                }
                else
                {
                    // Rows that lack either unit name, or that have a zero rate, get blank unit
                    // text and zero prices, overwriting whatever the procedure returned.
                    pd["assistunit1"] = "";
                    pd["assistunit2"] = "";
                    pd["assistunit3"] = "";
                    pd["assistunit4"] = "";
                    pd["assistunit5"] = "";

                    pd["price"] = 0;
                    pd["reachprice"] = 0;
                    pd["notprice"] = 0; ;
                    pd["orderprice"] = 0;
                    pd["overprice"] = 0;
                }
            }
            return dt;
        }
        /// <summary>
        /// qty is counted in unit2, and unitrate converts it to unit1: cases 2 and 3 multiply by
        /// the rate and label the result with unit1.
        /// </summary>
        private string convertMethod(decimal qty, decimal unitrate, string unit1, string unit2)
        {
            decimal qtyside = 0;
            decimal rateqty = 0;
            string result = string.Empty;

            #region 主辅相同
            if (unit1 == unit2)
            {
                if (qty == 0)
                    result = "0" + unit1;
                else
                    result = MyFormat(qty) + unit2;
            }
            else
            {
                #region 1.当数量全为整数，以辅单位显示
                // MyFormat trims trailing zeros first, so 3.000 becomes "3" and matches. The regex
                // rejects "0", leaving zero for case 4. Every value whose absolute value is
                // exactly 1 lands here, so case 3 only needs to test for greater than 1.
                if (Regex.IsMatch(MyFormat(qty), @"^-?[1-9]\d*$") && Math.Abs(qty) != 0)
                {
                    result = MyFormat(qty) + unit2;
                }
                #endregion

                #region 2.当数量绝对值小于1时，以主单位显示，去尾两位小数
                else if (Math.Abs(qty) < 1 && Math.Abs(qty) > 0)
                {
                    // Example: qty 0.25 with rate 12 gives 3, shown as "3" followed by unit1.
                    qtyside = qty * unitrate;
                    result = Convert.ToDecimal(AppUtils.FormatNumberZeroQty(MyFormat(qtyside),2)) + unit1;
                }
                #endregion

                #region 3.当数量绝对值大于1时,已辅单位和主单位共同显示,整数部分以辅单位显示，小数部分以主单位显示不进位
                else if (Math.Abs(qty) > 1)
                {
                    // Example: qty 2.5 with rate 12 gives a whole part of 2 and a fraction of 0.5
                    // × 12 = 6, so the result is "2" + unit2 + "6" + unit1. A fraction that
                    // formats to 0 shows only the unit2 part. Truncate moves toward zero, so a
                    // negative qty carries its sign on both parts.
                    rateqty = Math.Truncate(qty);//获取整数部分
                    qtyside = Convert.ToDecimal(AppUtils.FormatNumberZeroQty(((qty - rateqty) * unitrate),2));
                    if (qtyside == 0)
                        result = MyFormat(rateqty) + unit2;
                    else
                        result = MyFormat(rateqty) + unit2 + Convert.ToDecimal(MyFormat(qtyside)) + unit1;
                }
                #endregion

                #region 4.当数量等于0时
                else if (Math.Abs(qty) == 0)
                {
                    result = "0" + unit1;
                }
                #endregion
            }
            #endregion
            return result;
        }
        /// <summary>
        /// Relies on decimal.ToString keeping the value's scale, so 2.500 splits into "2" and
        /// "500". A fraction of all zeros is dropped; otherwise trailing zeros are trimmed, giving
        /// "2.5".
        /// </summary>
        private static string MyFormat(decimal number)
        {
            string result = string.Empty;
            string[] n = number.ToString().Split('.');
            bool flag = true;

            //判断小数部分是否全为0
            if (n.Length == 2)
            {
                foreach (char s in n[1].ToCharArray())
                {
                    if (s != '0') { flag = false; break; }
                }
            }

            if ((n.Length == 2 && flag) || (n.Length == 1))
                result = n[0];
            else
                result = n[0] + "." + n[1].TrimEnd(new char[] { '0' });
            return result;
        }
    }
}
