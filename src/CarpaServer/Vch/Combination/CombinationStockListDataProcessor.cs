/*
 * Builds a stock view for a combination product and its component rows. DoQuery fills in default
 * parameters, runs the Web_QueryCombinationStockInfo stored procedure and hands the result to
 * GetResultTable. GetResultTable formats each component row, works out how many whole sets the
 * components cover and what one set costs, and puts a product header row at the top. The parameter
 * hash is shared state: the constructor stores the caller's object, DoQuery writes defaults into
 * it, and GetResultTable parses IsShowDetail back out of it, so GetResultTable relies on DoQuery
 * having set that key first. AddSummaryItems names the columns the pager totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.Vch.Combination
{
    [Serializable]
    public class CombinationStockListDataProcessor : XWDbPagerDataSource
    {
        /// <summary>
        /// Keeps a reference to the caller's parameter object, so the defaults DoQuery writes into
        /// it are visible to the caller as well.
        /// </summary>
        public CombinationStockListDataProcessor(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Clears any caller sort field and stamps the current user as OperatorId before the
            // procedure call.
            queryParams["sortfield"] = "";
            queryParams["OperatorId"] = UserInfo.UserID;
            //存储过程会用到的参数—是否显示明细
            if (!queryParams.ContainsKey("IsShowDetail"))
            {
                queryParams["IsShowDetail"] = 0;
            }

            if (AppUtils.productName.ToLower() == "V3".ToLower())
            {
                queryParams["stypeid"] = "00000";       //修复V3产品无此参数的bug
            }

            // An empty combinid falls back to "1"; any non-empty value is kept as is.
            queryParams["combinid"] = queryParams["combinid"].ToString() == "" ? "1" : queryParams["combinid"];

            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryCombinationStockInfo", queryParams);
            return GetResultTable(dt);
        }

        /// <summary>
        /// Returns null for an empty table. Otherwise it returns either dt itself or a new table
        /// with dt's schema, in both cases with a header row at index 0 whose CPInventory is the
        /// number of complete sets and whose price is the cost of one set.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            bool doubleUnit = UserConfig.DoubleUnit;
            // isCombin keeps the last non-null IsCheck seen, and a null IsCheck leaves the
            // previous value. Because it starts at 0, a first row with a null IsCheck stops
            // processing at once.
            int isCombin = 0;
            // Counts component rows whose on-hand-to-per-set ratio came out 0; any such row forces
            // CPInventory to 0.
            int zeroQtyCount = 0;

            if (dt.Rows.Count > 0)
            {
                //增加单位关系
                dt.Columns.Add("unitrelationship", typeof(string));


                bool ifdisplayunit = queryParams.GetValue("ifdisplayunit", false);

                // The formatted values go into these added string columns rather than back into
                // sptqty, qty and the other source columns. Price is the exception and is rounded
                // in place.
                dt.Columns.Add("ptqty", typeof(string));
                dt.Columns.Add("zmqty", typeof(string));
                dt.Columns.Add("jj", typeof(string));
                dt.Columns.Add("jc", typeof(string));
                dt.Columns.Add("rkqty", typeof(string));
                dt.Columns.Add("ckqty", typeof(string));
                dt.Columns.Add("ycgdhqty", typeof(string));
                dt.Columns.Add("yxsdhqty", typeof(string));
                dt.Columns.Add("CPInventory", typeof(string));
                dt.Columns.Add("costtotal", typeof(string));


                //备份当前产品信息
                string cpUsercode = dt.Rows[0]["CPUsercode"].ToString();
                string cpFullname = dt.Rows[0]["CPFullName"].ToString();
                string cpStandard = dt.Rows[0]["CPStandard"].ToString();
                string cpType = dt.Rows[0]["CPType"].ToString();
                string cpEntryCode = dt.Rows[0]["CPEntryCode"].ToString();

                // Records every value combinqty takes, so the final minimum can recover a zero
                // that the first-row branch later overwrites.
                List<decimal> combinQtyList = new List<decimal>();

                decimal combinqty = new decimal(0);
                decimal combincosttotal = new decimal(0);
                // Price of one set: the sum over components of price times ptqty. For example,
                // price 2 × ptqty 3 plus price 5 × ptqty 1 gives 11.
                decimal combincpprice = new decimal(0);
                //**********************************
                if (int.Parse(queryParams["IsShowDetail"].ToString()) == 1)
                {
                    // Detail mode: component rows stay beneath the header, and borrowqty, lendqty,
                    // rqty, cqty, buyorderqty and saleorderqty are also formatted into their
                    // string columns.
                    foreach (DataRow dr in dt.Rows)
                    {

                        if (dr["IsCheck"] != DBNull.Value) isCombin = Convert.ToInt32(dr["IsCheck"]);

                        if (isCombin == 0)
                        {
                            // A row with IsCheck 0 ends the loop; later rows stay unformatted and
                            // the header is then built with zero stock.
                            break;
                        }

                        // Product fields are blanked on component rows so they show only on the
                        // header row, whose values were saved from row 0 above.
                        dr["CPUsercode"] = "";
                        dr["CPFullName"] = "";
                        dr["CPStandard"] = "";
                        dr["CPType"] = "";
                        dr["CPEntryCode"] = "";
                        dr["CPInventory"] = "";

                        if (dr["sptqty"] != DBNull.Value)
                            dr["ptqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["sptqty"]), DigitType.Qty);
                        if(dr["qty"] != DBNull.Value)
                            dr["zmqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["qty"]), DigitType.Qty);

                        // Service items count as zero on hand and are left out of the set
                        // calculation below.
                        if (dr["isservice"].ToString() == "1") dr["zmqty"] = DigitConfig.FormattingData(Convert.ToDecimal(0), DigitType.Qty);
                        if (dr["borrowqty"] != DBNull.Value) dr["jj"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["borrowqty"]), DigitType.Qty);
                        if (dr["lendqty"] != DBNull.Value) dr["jc"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["lendqty"]), DigitType.Qty);
                        if (dr["rqty"] != DBNull.Value) dr["rkqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["rqty"]), DigitType.Qty);
                        if (dr["cqty"] != DBNull.Value) dr["ckqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["cqty"]), DigitType.Qty);
                        if (dr["buyorderqty"] != DBNull.Value) dr["ycgdhqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["buyorderqty"]), DigitType.Qty);
                        if (dr["saleorderqty"] != DBNull.Value) dr["yxsdhqty"] = DigitConfig.FormattingData( Convert.ToDecimal(dr["saleorderqty"]), DigitType.Qty);

                        // costtotal is price times the formatted on-hand quantity, then rounded to
                        // the Total digit setting. For example, price 2.5 × zmqty 4 gives 10.
                        if (dr["zmqty"] != DBNull.Value) dr["costtotal"] = decimal.Parse(dr["price"].ToString()) * decimal.Parse(dr["zmqty"].ToString());
                    
                        if (dr["costtotal"] != DBNull.Value)
                        {
                            dr["costtotal"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["costtotal"]), DigitType.Total);
                            combincosttotal = DigitConfig.FormattingData(combincosttotal + decimal.Parse(dr["costtotal"].ToString()), DigitType.Total);
                        }

                        if (dr["price"] != DBNull.Value)
                        {
                             dr["price"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["price"]), DigitType.Price);

                             // Built from the already-rounded price and the ptqty string, so the
                             // set price adds up the displayed values.
                             combincpprice = DigitConfig.FormattingData(combincpprice + decimal.Parse(dr["price"].ToString()) * decimal.Parse(dr["ptqty"].ToString()), DigitType.Price);
                        }


                        // The first qualifying component, or any component while combinqty is
                        // still 0, sets combinqty to on-hand divided by per-set quantity; zmqty 10
                        // with ptqty 2 gives 5. Later components only lower it, so a second ratio
                        // of 9/3 = 3 leaves 3 sets.
                        if (combinqty.Equals(new decimal(0)) && dr["ptqty"] != DBNull.Value && dr["isservice"].ToString() != "1")
                        {
                            combinqty = dr["zmqty"] == DBNull.Value ? new decimal(0) : decimal.Parse(dr["zmqty"].ToString()) / decimal.Parse(dr["ptqty"].ToString());
                            combinQtyList.Add(combinqty);

                            // Because the branch above is re-entered while combinqty is 0, a zero
                            // ratio can be replaced by the next row's ratio. With ratios 0 then 3,
                            // combinqty becomes 3, the list holds [0, 3] and zeroQtyCount is 1.
                            if (combinqty == new decimal(0))
                            {
                                zeroQtyCount++;
                            }
                        }
                        else
                        {
                            if (dr["ptqty"] != DBNull.Value && dr["isservice"].ToString() != "1")
                            {
                                decimal tempCombinQty = dr["zmqty"] == DBNull.Value ? new decimal(0) : decimal.Parse(dr["zmqty"].ToString()) / decimal.Parse(dr["ptqty"].ToString());

                                if (combinqty > tempCombinQty)
                                {
                                    combinqty = tempCombinQty;
                                    combinQtyList.Add(combinqty);
                                }
                            }
                        }

                        
                        
                    }

                    //计算成套库存
                    foreach (decimal temp in combinQtyList)
                    {
                        // Takes the minimum over every recorded value; in the 0-then-3 case this
                        // brings combinqty back to 0.
                        decimal temp2 = temp;
                        if (temp2 < combinqty)
                            combinqty = temp2;
                    }
                    
                    // If the loop stopped on IsCheck 0, only a header row with zero stock, cost
                    // and price is returned, with no component rows.
                    if (isCombin == 0)    //添加成品空白行
                    {
                        // Clone copies the schema, including the added columns, but no rows.
                        DataTable tempDataTable1 = dt.Clone();

                        DataRow tempRow1 = tempDataTable1.NewRow();

                        tempRow1["CPUsercode"] = cpUsercode;
                        tempRow1["CPFullName"] = cpFullname;
                        tempRow1["CPStandard"] = cpStandard;
                        tempRow1["CPType"] = cpType;
                        tempRow1["CPEntryCode"] = cpEntryCode;
                        tempRow1["CPInventory"] = new decimal(0);
                        tempRow1["costtotal"] = new decimal(0);
                        tempRow1["price"] = new decimal(0);


                        tempDataTable1.Rows.InsertAt(tempRow1, 0);

                        return tempDataTable1;

                    }
                    else
                    {
                        // Otherwise the header row joins the component rows inside dt itself.
                        DataRow tempRow2 = dt.NewRow();

                        tempRow2["CPUsercode"] = cpUsercode;
                        tempRow2["CPFullName"] = cpFullname;
                        tempRow2["CPStandard"] = cpStandard;
                        tempRow2["CPType"] = cpType;
                        tempRow2["CPEntryCode"] = cpEntryCode;


                        // Any zero ratio forces zero sets regardless of combinqty.
                        if (zeroQtyCount > 0)
                            tempRow2["CPInventory"] = new decimal(0);
                        else
                            tempRow2["CPInventory"] = combinqty;


                        // Total cost of the sets on hand, for example 3 sets × 11 per set = 33.
                        tempRow2["costtotal"] = combinqty * combincpprice;
                        tempRow2["price"] = combincpprice;
                        dt.Rows.InsertAt(tempRow2, 0);
                        return dt;
                    }
                }
                else
                {
                    // Summary mode repeats the same calculation without the movement and order
                    // columns, and returns only the header row.
                    foreach (DataRow dr in dt.Rows)
                    {

                        if (dr["IsCheck"] != DBNull.Value) isCombin = Convert.ToInt32(dr["IsCheck"]);

                        if (isCombin == 0)
                        {
                            break;
                        }
                        dr["CPUsercode"] = "";
                        dr["CPFullName"] = "";
                        dr["CPStandard"] = "";
                        dr["CPType"] = "";
                        dr["CPEntryCode"] = "";
                        dr["CPInventory"] = "";

                        if (dr["sptqty"] != DBNull.Value)
                            dr["ptqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["sptqty"]), DigitType.Qty);
                        if(dr["qty"] != DBNull.Value)
                            dr["zmqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["qty"]), DigitType.Qty);

                        if (dr["isservice"].ToString() == "1") dr["zmqty"] = DigitConfig.FormattingData(Convert.ToDecimal(0), DigitType.Qty);

                        if (dr["zmqty"] != DBNull.Value) dr["costtotal"] = decimal.Parse(dr["price"].ToString()) * decimal.Parse(dr["zmqty"].ToString());

                        if (dr["costtotal"] != DBNull.Value)
                        {
                            dr["costtotal"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["costtotal"]), DigitType.Total);
                            combincosttotal = DigitConfig.FormattingData(combincosttotal + decimal.Parse(dr["costtotal"].ToString()), DigitType.Total);
                        }

                        if (dr["price"] != DBNull.Value)
                        {
                            dr["price"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["price"]), DigitType.Price);

                            combincpprice = DigitConfig.FormattingData(combincpprice + decimal.Parse(dr["price"].ToString()) * decimal.Parse(dr["ptqty"].ToString()), DigitType.Price);

                        }


                        if (combinqty.Equals(new decimal(0)) && dr["ptqty"] != DBNull.Value && dr["isservice"].ToString() != "1")
                        {
                            combinqty = dr["zmqty"] == DBNull.Value ? new decimal(0) : decimal.Parse(dr["zmqty"].ToString()) / decimal.Parse(dr["ptqty"].ToString());
                            combinQtyList.Add(combinqty);

                            if (combinqty == new decimal(0))
                            {
                                zeroQtyCount++;
                            }
                        }
                        else
                        {
                            if (dr["ptqty"] != DBNull.Value && dr["isservice"].ToString() != "1")
                            {
                                decimal tempCombinQty = dr["zmqty"] == DBNull.Value ? new decimal(0) : decimal.Parse(dr["zmqty"].ToString()) / decimal.Parse(dr["ptqty"].ToString());

                                if (combinqty > tempCombinQty)
                                {
                                    combinqty = tempCombinQty;
                                    combinQtyList.Add(combinqty);
                                }
                            }
                        }
                    }

                    //计算成套库存
                    foreach (decimal temp in combinQtyList)
                    {
                        decimal temp2 = temp;
                        if (temp2 < combinqty)
                            combinqty = temp2;
                    }

                    // Only the header goes back; the formatted component rows in dt are discarded.
                    DataTable tempDataTable2 = dt.Clone();

                    DataRow tempRow = tempDataTable2.NewRow();

                    tempRow["CPUsercode"] = cpUsercode;
                    tempRow["CPFullName"] = cpFullname;
                    tempRow["CPStandard"] = cpStandard;
                    tempRow["CPType"] = cpType;
                    tempRow["CPEntryCode"] = cpEntryCode;
                    // Any isCombin other than 1, including a loop stopped on IsCheck 0, yields a
                    // header with zero stock, cost and price.
                    if (isCombin == 1)
                    {
                        if (zeroQtyCount > 0)
                            tempRow["CPInventory"] = new decimal(0);
                        else
                            tempRow["CPInventory"] = combinqty;


                        tempRow["costtotal"] = combinqty * combincpprice;
                        tempRow["price"] = combincpprice;
                    }
                    else
                    {
                        tempRow["CPInventory"] = new decimal(0);
                        tempRow["costtotal"] = new decimal(0);
                        tempRow["price"] = new decimal(0);
                    }

                    tempDataTable2.Rows.InsertAt(tempRow, 0);

                    return tempDataTable2;
                }

            }
            else
            {
                // A procedure result with no rows gives null rather than an empty table.
                return null;
            }
        }

        /// <summary>
        /// Columns the pager totals across rows; costtotal, price and ptqty are not summed.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("zmqty");
            items.Add("rkqty");
            items.Add("ckqty");
            items.Add("jj");
            items.Add("jc");
            items.Add("ycgdhqty");
            items.Add("yxsdhqty");
            items.Add("CPInventory");
        }

        /// <summary>
        /// Copies every column of the row into a new HashObject keyed by column name.
        /// </summary>
        public IHashObject ConvertHashFromRow(DataRow dr)
        {
            IHashObject retHash = new HashObject();
            foreach (DataColumn dc in dr.Table.Columns)
            {
                retHash[dc.ColumnName] = dr[dc.ColumnName];
            }
            return retHash;
        }
    }
}
