/*
 * Serves the batch and serial-number stock in/out detail report. DoQuery fills the procedure
 * parameters from the page hash and runs Comm_StockChangeRep through ReportSwitchHelper when
 * switch K03006 is on. It falls back to AppUtilsFunction when the switch is off, throws or returns
 * null. methodConvert reworks a result table: addColumns, through getColumnNames, adds a copy
 * column ending in "1" for each column whose name contains "qty". Each non-zero copy on rows with
 * sonnum "0" is then replaced by unitsConvert's multi-unit text with its sign restored. The alist
 * and isMin fields carry state between these calls and across rows.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Help;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 批次数/序列号进销存明细表
    /// </summary>
    [Serializable]
    public class inOutLineDs : XWDbPagerDataSource
    {
        /// <summary>
        /// Names of the copy columns, for example "saleqty1". getColumnNames rebuilds the list each
        /// time addColumns runs.
        /// </summary>
        System.Collections.ArrayList alist = new System.Collections.ArrayList();
        /// <summary>
        /// Sign of the cell currently being converted in methodConvert, which is true when the
        /// value is negative.
        /// </summary>
        Boolean isMin = false;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageParams"></param>
        public inOutLineDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        /// <summary>
        /// OnDbQuery
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // These values are applied on each query rather than in the constructor, so the hash
            // as it stands at query time is what gets sent.
            queryParams.CheckSetValue("stypeid",UserInfo.StypeID);
            queryParams["szPtypeId"] = queryParams["ptypeid"];
            queryParams["szKtypeId"] = queryParams["ktypeid"];
            queryParams["szEtypeId"] = queryParams["etypeid"];
            // Paging is fixed at 14 rows and page 1. PTypeid is cleared while the product filter
            // travels in szPtypeId.
            queryParams["Web"] = 0;
            queryParams["PTypeid"] = "";
            queryParams["PageRows"] = 14;
            queryParams["GoPageFlag"] = 1;
            queryParams["PageNo"] = 1;
            queryParams["szPTypeKind"] ="one";
            queryParams["szPEntryCode"] = queryParams["entrycode"];
            queryParams["UserCode"] = queryParams["usercode"];
            queryParams["FullName"] = queryParams["fullname"];
            // unitconvert defaults to 3 when absent. The value "4" makes addColumns type the copy
            // columns as strings and makes AddSummaryItems skip the quantity sums.
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<int>("unitconvert") : 3;
            // isUse marks the fallback path, taken when the switch is off or the switched call
            // throws.
            bool isUse = false;
            DataTable dt = null;
            try
            {
                if (ReportSwitchHelper.Switch("K03006"))
                    dt = ReportSwitchHelper.Exec("K03006", "Comm_StockChangeRep", queryParams, true);
                else
                    isUse = true;
            }
            catch
            {
                isUse = true;
            }
            // The null check also sends a switched call that returned nothing to the direct
            // procedure.
            if (isUse || dt == null)
                dt = AppUtilsFunction.ExecuteProcedure("Comm_StockChangeRep", queryParams);
            return dt;
        }
        /// <summary>
        /// 报表转换
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable methodConvert(DataTable dt)
        {
            string str = string.Empty;
            // The copy columns must exist before the loop below reads and writes them by name.
            addColumns(dt);
            DataRow dr=null;
            for (int i = 0; i < dt.Rows.Count; i++)
             {
                 dr = dt.Rows[i];
                 for (int z = 0; z < alist.Count; z++)
                 {
                     // A cell is converted only when it is non-empty, non-zero and on a row whose
                     // sonnum is "0". Every other copy keeps the number copied from its source
                     // column.
                     if (!string.IsNullOrEmpty(dt.Rows[i][alist[z].ToString()].ToString()) && Math.Abs(Convert.ToDouble(dt.Rows[i][alist[z].ToString()])) > 0 && dt.Rows[i]["sonnum"].ToString() == "0")
                     {
                         // The sign is recorded here, unitsConvert gets the absolute value, and a
                         // minus is put back afterwards. For example, -30 becomes "-" plus the
                         // text for 30.
                         if (Convert.ToDouble(dt.Rows[i][alist[z].ToString()].ToString()) > 0)
                         {
                             isMin = false;
                         }
                         else
                         {
                             isMin = true;
                         }
                         str = unitsConvert(dr, Math.Abs(Convert.ToDecimal(dt.Rows[i][alist[z].ToString()].ToString())));
                         // A minus is added only to non-empty text, so a value that converts to
                         // nothing stays empty instead of showing a lone "-".
                         dt.Rows[i][alist[z].ToString()] = (isMin != false && !string.IsNullOrEmpty(str)) ? "-" + str : str;
                     }
                 }
            }
            return dt;
        }
        /// <summary>
        /// 获取要转换的字段名
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public void getColumnNames(DataTable dt)
        {
            // The list is cleared first so repeated calls do not pile up names. A column "saleqty"
            // yields "saleqty1".
            alist.Clear();
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToString().ToLower().Contains("qty"))
                {
                    alist.Add(dc.ColumnName + "1");
                }
            }
        }
        /// <summary>
        /// 添加数量列
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable addColumns(DataTable dt)
        {
            getColumnNames(dt);
            // type is true when unitconvert is "4", and the copy columns are then created as
            // strings that can hold unit text. Otherwise they are decimals.
            bool type = queryParams["unitconvert"].ToString() == "4";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < alist.Count; j++)
                {
                    // Columns are created while the first row is handled, so a table with no rows
                    // gets no copy columns at all.
                    if (i == 0)
                    {
                        DataColumn dcl = new DataColumn(alist[j].ToString(), type ? Type.GetType("System.String") : Type.GetType("System.Decimal")); dcl.AllowDBNull = true;
                        dt.Columns.Add(dcl);
                    }
                    // Dropping the last character recovers the source name, so "saleqty1" is
                    // filled from "saleqty".
                    dt.Rows[i][alist[j].ToString()] = dt.Rows[i][alist[j].ToString().Remove(alist[j].ToString().Length - 1)];
                }
            }
            return dt;
        }
        /// <summary>
        /// 数量转换
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public string unitsConvert(DataRow dr, decimal qty)
        {
            string str = string.Empty;
            decimal unitRate1;
            string fullName1; string fullName2; decimal tempQty = 0;
            // Walks unit levels 1 to 3 using SaleUnitRate{i} and fullname{i}, from the largest
            // unit downward. A level whose next unit name is empty, or level 3, is the last level.
            // An empty rate returns the text built so far.
            for (int i = 1; i <= 3; i++)
            {
                if (!string.IsNullOrEmpty(dr["SaleUnitRate" + i.ToString()].ToString()))
                {
                    unitRate1 = Convert.ToDecimal(dr["SaleUnitRate" + i.ToString()]);
                    fullName1 = dr["fullname" + i.ToString()].ToString();
                    fullName2 = (i != 3) ? dr["fullname" + (i + 1).ToString()].ToString() : "";
                    // For example, with rate1 12 named box, rate2 1 named piece, fullname3 empty
                    // and qty 30: level 1 adds "2box" and leaves 6, then level 2 is last and
                    // returns "2box6piece".
                    if (qty >= unitRate1)
                    {
                        // The whole units are (qty minus the remainder) / rate, printed with no
                        // decimals, and qty keeps only the remainder for the next level.
                        tempQty = Convert.ToDecimal(qty % unitRate1);
                        if (!string.IsNullOrEmpty(fullName2))
                        {
                            str += Convert.ToDecimal((qty - tempQty) / unitRate1).ToString("f0") + fullName1;
                            qty = qty - Convert.ToDecimal((qty - tempQty) / unitRate1) * unitRate1;
                        }
                        else
                        {
                            // At the last level the quantity is divided by the rate and rounded to
                            // the configured qty digits. A result that prints as "0" is dropped,
                            // and the text so far is returned.
                            if (Math.Round(Convert.ToDecimal(qty / unitRate1), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() == "0")
                                return str;
                            return str + Math.Round(Convert.ToDecimal(qty / unitRate1), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + fullName1;
                        }
                    }
                    else if (qty < unitRate1)
                    {
                        if (!string.IsNullOrEmpty(fullName2))
                        {
                            // The quantity is below this unit's rate and a smaller unit follows,
                            // so this level adds no text.
                            continue;
                        }
                        else
                        {
                            if (Math.Round(Convert.ToDouble(qty / unitRate1), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() == "0")
                                return str;
                            return str + Math.Round(Convert.ToDecimal(qty / unitRate1), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + fullName1;
                        }
                    }
                }
                else
                {
                    return string.IsNullOrEmpty(str) ? "" : str;
                }
            }
            return str;
        }

        /// <summary>
        /// AddSummaryItems
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Amount totals are always summed. Extra totals depend on AppUtils.productName (V3,
            // A8, QP) and on SysData.IsInvoice.
            items.Add("sqctotal");
            items.Add("bqctotal");
            items.Add("buytotal");
            items.Add("retailbacktotal");
            items.Add("salebacktotal");
            items.Add("overflowtotal");

            items.Add("tjdbrktotal");
            items.Add("bjdbrktotal");
            items.Add("packetrktotal");
            items.Add("huozengtotal");
            items.Add("wtthtotal");
            items.Add("stshtotal");
            items.Add("cghrtotal");
            items.Add("xshrtotal");

            if (AppUtils.productName == "V3")
            {
                items.Add("wxdrtotal");
            }

            items.Add("saletotal");
            items.Add("retaitotal");
            items.Add("buybacktotal");
            items.Add("losetotal");

            items.Add("tjdbcktotal");
            items.Add("bjdbcktotal");
            items.Add("packetcktotal");
            items.Add("zengsongtotal");
            items.Add("wtfhtotal");
            items.Add("stthtotal");
            items.Add("cghctotal");
            items.Add("xshctotal");

            items.Add("otherintotal");
            items.Add("otherouttotal");

            if (AppUtils.ListContains("V3,A8", AppUtils.productName))
            {
                items.Add("wxdctotal");
                items.Add("zjghtotal");
                items.Add("wxdtotal");
                items.Add("smwxdtotal");
            }
            if (AppUtils.ListContains("QP,A8", AppUtils.productName))
            {
                items.Add("kxcktotal");
                items.Add("Integralcktotal");
                items.Add("jycktotal");
            }
            if (AppUtils.productName == "A8")
            {
                items.Add("innerintotal");
                items.Add("innerouttotal");
            }
            if (AppUtils.productName == "QP")
            {
                items.Add("materialoutstocktotal");
                items.Add("materialbackstocktotal");
            }
            if (SysData.IsInvoice)
            {
                items.Add("appraisalbilltotal");
                items.Add("sendbackbilltotal");
                items.Add("sendbilltotal");
                items.Add("appraisalbackbilltotal");
            }

            items.Add("kcchange");

            //数量
            if (queryParams["unitconvert"].ToString() != "4")
            {
                items.Add("sqcqty");
                items.Add("bqcqty");
                items.Add("buyqty");
                items.Add("salebackqty");
                items.Add("retailbackqty");
                items.Add("overflowqty");

                items.Add("tjdbrkqty");
                items.Add("bjdbrkqty");
                items.Add("packetrkqty");
                items.Add("huozengqty");
                items.Add("wtthqty");
                items.Add("stshqty");
                items.Add("cghrqty");
                items.Add("xshrqty");
                if (AppUtils.ListContains("V3,A8", AppUtils.productName))
                {
                    items.Add("wxdrqty");
                }
                items.Add("saleqty");
                items.Add("retaiqty");
                items.Add("buybackqty");
                items.Add("loseqty");

                items.Add("tjdbckqty");
                items.Add("bjdbckqty");
                items.Add("packetckqty");
                items.Add("zengsongqty");
                items.Add("wtfhqty");
                items.Add("stthqty");
                items.Add("cghcqty");
                items.Add("xshcqty");

                items.Add("otherinqty");
                items.Add("otheroutqty");

                if (AppUtils.ListContains("V3,A8", AppUtils.productName))
                {
                    items.Add("wxdcqty");
                    items.Add("zjghqty");
                    items.Add("wxdqty");
                    items.Add("smwxdqty");
                }

                if (AppUtils.ListContains("QP,A8", AppUtils.productName))
                {
                    items.Add("kxckqty");
                    items.Add("Integralckqty");
                    items.Add("jyckqty");
                }
                if (AppUtils.productName == "A8")
                {
                    items.Add("innerinqty");
                    items.Add("inneroutqty");
                }
                if (AppUtils.productName == "QP")
                {
                    items.Add("materialoutstockqty");
                    items.Add("materialbackstockqty");
                }
                if (SysData.IsInvoice)
                {
                    items.Add("appraisalbillqty");
                    items.Add("sendbackbillqty");
                    items.Add("sendbillqty");
                    items.Add("appraisalbackbillqty");
                }
            }
        }
    }
}
