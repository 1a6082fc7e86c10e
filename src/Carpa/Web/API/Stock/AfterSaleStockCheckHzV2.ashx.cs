/*
 * Runs one of two stored procedures for a stock-check summary and reshapes the returned rows
 * before the pager sees them. The constructor fixes the user code, full name and flag parameters.
 * DoQuery then picks the serial or non-serial procedure from ifserialcheck, and GetResultTable
 * copies the rows into an empty clone of the result. In serial mode, a row that matches an earlier
 * kept row is folded into it by MergeTableRow, which sums check quantities and recomputes
 * differences and money. Every kept row also gets three text columns that spell a quantity in up
 * to three auxiliary units, built by GetAssistantUnitSpecial.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Common;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockCheckHzDataSource : XWDbPagerDataSource
    {
        public StockCheckHzDataSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept and written into, so the three assignments
            // below replace whatever usercode, fullname and flag values it held.
            this.queryParams = pageParams;
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["flag"] = "1";

            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dataTable = new DataTable();
            // ifserialcheck decides both the procedure and the post-processing. The serial
            // procedure takes seven arguments, without ifwx or ifserialcheck, while the non-serial
            // one takes nine.
            if (queryParams.GetValue<int>("ifserialcheck") == 1)
            {
                dataTable = dbHelper.ExecuteProcedure("Gp_StockCheckSerialHzBill", UserInfo.UserID,
                                                      this.queryParams["typeid"], AppUtils.GetCruDate(), this.queryParams["usercode"],
                                                      this.queryParams["fullname"], this.queryParams["flag"], this.queryParams["stypeid"]);
            }
            else
            {
                    dataTable = dbHelper.ExecuteProcedure("Gp_StockCheckHzBill", UserInfo.UserID,
                                                     this.queryParams["typeid"], AppUtils.GetCruDate(), this.queryParams["usercode"],
                                                     this.queryParams["fullname"], this.queryParams["flag"], this.queryParams["ifwx"], this.queryParams["stypeid"], this.queryParams["ifserialcheck"]);
            }

            return this.GetResultTable(dataTable, this.queryParams.GetValue<int>("ifserialcheck"));
        }
        private DataTable GetResultTable(DataTable dataTable, int ifserialcheck)
        {
            // Clone copies only the column schema, so resultTable starts empty. It receives copies
            // of source rows through ItemArray rather than the rows themselves, which still belong
            // to dataTable.
            DataTable resultTable = dataTable.Clone();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                if (queryParams.GetValue<int>("ifserialcheck") == 1)
                {
                        bool flag = true;
                        bool flag3 = false;
                        int num = -1;
                        DataRowCollection rows = resultTable.Rows;
                                // Linear search over the rows kept so far, so the cost grows with
                                // the square of the row count. With serialRelation a match needs
                                // equal typeid, cargoid, ItemID and GoodsNumber compared as
                                // strings; without it typeid alone is enough, so all rows of one
                                // type collapse into one.
                                for (int j = 0; j < rows.Count; j++)
                                {
                                    // num is reset on each pass, but the break on a match leaves
                                    // it at that index; after a full pass with no match it ends at
                                    // -1.
                                    num = -1;
                                    if (UserConfig.serialRelation)
                                    {
                                        if (dataRow["typeid"].ToString() == rows[j]["typeid"].ToString() &&
                                            dataRow["cargoid"].ToString() == rows[j]["cargoid"].ToString() &&
                                            dataRow["ItemID"].ToString() == rows[j]["ItemID"].ToString() &&
                                            dataRow["GoodsNumber"].ToString() == rows[j]["GoodsNumber"].ToString())
                                        {
                                            flag3 = true;
                                            num = j;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (dataRow["typeid"].ToString() == rows[j]["typeid"].ToString())
                                        {
                                            flag3 = true;
                                            num = j;
                                            break;
                                        }
                                    }
                                }
                        if (flag && num != -1)
                        {
                            // On a match, the source row's check quantities go into the kept row,
                            // and the unit texts are rebuilt from the merged totals rather than
                            // joined as strings.
                            MergeTableRow(dataRow, rows[num]);
                            rows[num]["stockcauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(rows[num]["qty"]), rows[num]);
                            rows[num]["cauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(rows[num]["checkqty"]), rows[num]);
                            rows[num]["countcauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(rows[num]["countqty"]), rows[num]);
                        }
                        else
                        {
                            // A first occurrence gets its unit texts on the source row before
                            // being copied in, so later merges start from a row that already has
                            // them.
                            dataRow["stockcauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(dataRow["qty"]), dataRow);
                            dataRow["cauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(dataRow["checkqty"]), dataRow);
                            dataRow["countcauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(dataRow["countqty"]), dataRow);
                            resultTable.Rows.Add(dataRow.ItemArray);
                        }
                }
                else
                {
                    // Without serial checking, every row is kept one for one and only the unit
                    // texts are added.
                    dataRow["stockcauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(dataRow["qty"]), dataRow);
                    dataRow["cauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(dataRow["checkqty"]), dataRow);
                    dataRow["countcauqty"] = GetAssistantUnitSpecial(Convert.ToDecimal(dataRow["countqty"]), dataRow);
                    resultTable.Rows.Add(dataRow.ItemArray);
                }
            }
            return resultTable;
        }
        /// <summary>
        /// Builds text such as 2box3pc from a quantity: auxrate1 is the size of the first unit, and
        /// each later rate divides what the previous level left over. Example with qty 27, auxrate1
        /// 12 and auxrate2 1: 27/12 gives 2.25 with remainder 3. The second level turns 3 into 3pc
        /// and, because it applies, the first part is floored to 2box, giving 2box3pc. Returns an
        /// empty string when qty is zero or the first unit name is empty.
        /// </summary>
        private string GetAssistantUnitSpecial(decimal qty, DataRow data)
        {
            string str = string.Empty;
            string unitName1 = string.Empty;
            string unitName2 = string.Empty;
            string unitName3 = string.Empty;
            unitName1 = Convert.ToString(data["auxfullname1"] ?? "");
            unitName2 = Convert.ToString(data["auxfullname2"] ?? "");
            unitName3 = Convert.ToString(data["auxfullname3"] ?? "");
            decimal unitRate1 = Convert.ToDecimal(data["auxrate1"] ?? 0);
            decimal unitRate2 = Convert.ToDecimal(data["auxrate2"] ?? 0);
            decimal unitRate3 = Convert.ToDecimal(data["auxrate3"] ?? 0);
            if ((unitName1 ?? "") != "" && qty != 0)
            {
                // The sign is kept as a leading minus, and the rest of the method works on the
                // absolute value.
                str = qty > 0 ? "" : "-";
                qty = Math.Abs(qty);
                decimal irem = 0;
                decimal qty_unit = 0;
                decimal nqty_unit = 0;
                decimal qty_unit2 = 0;
                decimal nqty_unit2 = 0;
                decimal tqty_unit3 = 0;
                string qty_str = "";
                string nqty_str = "";
                string tqty_str = "";
                qty_unit = qty;
                // With a zero first rate, no first-unit text is made and the whole quantity passes
                // to the second level.
                if (unitRate1 != 0)
                {
                    irem = qty / unitRate1;
                    qty_unit = qty % unitRate1;
                    // If no lower level applies, this fractional count, rounded to the configured
                    // quantity digits, is what gets shown.
                    qty_str = NumberUtils.Round(irem, DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + unitName1;
                }
                nqty_unit = qty_unit;
                if ((unitName2 ?? "") != "" && qty_unit > 0 && unitRate2 != 0)
                {
                    nqty_unit2 = qty_unit / unitRate2;
                    nqty_unit = qty_unit % unitRate2;
                    nqty_str = NumberUtils.Round(nqty_unit2, DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + unitName2;
                    qty_str = irem < 1 ? "" : NumberUtils.Round(Convert.ToDecimal(Math.Floor(Convert.ToDouble(irem))), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + unitName1;
                }
                // The third level mirrors the second: it shows the second level's remainder in the
                // third unit and floors the second-unit count. A second-unit count below 1 is
                // dropped from the text.
                if ((unitName3 ?? "") != "" && nqty_unit > 0 && unitRate3 != 0)
                {
                    tqty_unit3 = nqty_unit / unitRate3;
                    tqty_str = NumberUtils.Round(tqty_unit3, DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + unitName3;
                    nqty_str = nqty_unit2 < 1 ? "" : NumberUtils.Round(Convert.ToDecimal(Math.Floor(Convert.ToDouble(nqty_unit2))), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + unitName2;
                }
                str = str + qty_str + nqty_str + tqty_str;
            }
            return str;
        }


        /// <summary>
        /// Folds objRow into targRow, the row kept in the result. Only checkqty and checkmqty are
        /// summed; qty, mqty, nQty and CostPrice stay as on the first row, and the difference and
        /// money columns are recomputed from them. Example: a target checkqty of 3 plus a source
        /// checkqty of 2, with qty 4 and CostPrice 10, gives checkqty 5, QtyMoney 40, CountMoney 50
        /// - 40 = 10 and CountQty 1.
        /// </summary>
        private void MergeTableRow(DataRow objRow, DataRow targRow)
        {
                 if (UserConfig.serialRelation)
                 {
                    // Serial lists are unioned, so a serial already present in the kept row is not
                    // added twice.
                    targRow["Serial"] = this.MergSerial(objRow["Serial"].ToString(), targRow["Serial"].ToString());
                    targRow["StockCheckSerial"] = this.MergSerial(objRow["StockCheckSerial"].ToString(), targRow["StockCheckSerial"].ToString());

                    targRow["checkqty"] = decimal.Parse(targRow["checkqty"].ToString()) + decimal.Parse(objRow["checkqty"].ToString());
                    //checkmqty 小计盘点数量
                    targRow["checkmqty"] = decimal.Parse(targRow["checkmqty"].ToString()) + decimal.Parse(objRow["checkmqty"].ToString());

                    targRow["countmqty"] = decimal.Parse(targRow["checkmqty"].ToString()) - decimal.Parse(targRow["mqty"].ToString());
                    targRow["QtyMoney"] = decimal.Parse(targRow["qty"].ToString()) * decimal.Parse(targRow["CostPrice"].ToString());
                    targRow["CountMoney"] = decimal.Parse(targRow["checkqty"].ToString()) * decimal.Parse(targRow["CostPrice"].ToString()) - decimal.Parse(targRow["QtyMoney"].ToString());
                    targRow["CountQty"] = decimal.Parse(targRow["checkqty"].ToString()) - decimal.Parse(targRow["qty"].ToString());
                    targRow["CountnQty"] = decimal.Parse(targRow["checkNqty"].ToString()) - decimal.Parse(targRow["nQty"].ToString());
                 }
                 else
                 {
                     // Grouping here is by typeid alone, so the item, cargo and goods number
                     // columns would describe only one of the merged rows. They are blanked to
                     // zero or empty instead.
                     targRow["ItemID"] = 0;
                     targRow["itemname"] = "";
                     targRow["cargoid"] = 0;
                     targRow["GoodsNumber"] = 0;
                     //盘点数量 checkqty
                     targRow["checkqty"] = decimal.Parse(targRow["checkqty"].ToString()) + decimal.Parse(objRow["checkqty"].ToString());
                     //小计盘点数量 checkmqty
                     targRow["checkmqty"] = decimal.Parse(targRow["checkmqty"].ToString()) + decimal.Parse(objRow["checkmqty"].ToString());

                     targRow["countmqty"] = decimal.Parse(targRow["checkmqty"].ToString()) - decimal.Parse(targRow["mqty"].ToString());
                     targRow["QtyMoney"] = decimal.Parse(targRow["qty"].ToString()) * decimal.Parse(targRow["CostPrice"].ToString());
                     targRow["CountMoney"] = decimal.Parse(targRow["checkqty"].ToString()) * decimal.Parse(targRow["CostPrice"].ToString()) - decimal.Parse(targRow["QtyMoney"].ToString());
                     targRow["CountQty"] = decimal.Parse(targRow["checkqty"].ToString()) - decimal.Parse(targRow["qty"].ToString());
                     targRow["CountnQty"] = decimal.Parse(targRow["checkNqty"].ToString()) - decimal.Parse(targRow["nQty"].ToString());
                 }
        }

        /// <summary>
        /// Returns targserials with each serial from objserials appended, separator first, unless
        /// an equal entry already exists in the trimmed and split target list. Example: a target
        /// holding S2 and S3 and a source holding S1 and S2 yield S2, S3, S1 joined by the
        /// separator.
        /// </summary>
        private string MergSerial(string objserials, string targserials)
        {
            string[] strArray = objserials.Trim().Split(new char[] { 'я' });
            string[] strArray2 = targserials.Trim().Split(new char[] { 'я' });
            foreach (string str in strArray)
            {
                string item = "";
                try
                {
                    // First throws when nothing matches. The empty catch turns that into an empty
                    // item, which is what marks the serial as missing.
                    item = strArray2.First<string>(p => p == str);
                }
                catch
                {
                }
                if (string.IsNullOrEmpty(item))
                {
                    targserials = targserials + "я" + str;
                }
            }
            return targserials;
        }

        /// <summary>
        /// Lists the stock, check, difference and money columns that are added to the summary
        /// items.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("mqty");
            items.Add("nqty");
            items.Add("checkqty");
            items.Add("checkmqty");
            items.Add("checknqty");
            items.Add("countmqty");
            items.Add("countqty");
            items.Add("countnqty");
            items.Add("qtymoney");
            items.Add("countmoney");
        }
    }
}
