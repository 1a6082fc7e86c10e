/*
 * Builds a paged stock receipt, issue and balance ledger by running the Comm_StockChangeRep
 * procedure with the page parameters plus fixed defaults, and lists which money and quantity
 * columns get totals. The constructor seeds the user's stock display setting and operator id, and
 * DoQuery fills in the rest just before the call. methodConvert is a separate step. It adds a copy
 * of each quantity column, named with a trailing "1", and rewrites the copies as multi-unit text;
 * getColumnNames, addColumns and unitsConvert share the alist field for this. The unitconvert
 * value decides both the copies' column type and which quantity totals are listed.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using System.Collections;
using CarpaERP;

namespace CarpaServer.Stock
{
	/// <summary>
	/// 存货收发存台账
	/// </summary>
	[Serializable]
	public class inOutListDs : Carpa.XiWa.Script.XWDbPagerDataSource
	{
        /// <summary>
        /// Names of the "1" copy columns. getColumnNames rebuilds it on every addColumns call, and
        /// methodConvert then walks it, so both must work on the same table.
        /// </summary>
        ArrayList alist = new ArrayList();

        /// <summary>
        /// True when the cell being converted is negative. It is set again for each cell, so the
        /// unit text written back can get its minus sign back.
        /// </summary>
        bool isMin = false;

        /// <summary>
        /// The caller's parameter object itself becomes queryParams, so keys set here and in
        /// DoQuery are also seen through pageParams.
        /// </summary>
        public inOutListDs(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // strBdSp comes from the user's showBdPType stock setting and falls back to 1 when
            // there is no settings row.
            System.Data.DataRow dr = StockUtils.GetUserStockConfig();
            if (dr != null)
                queryParams["strBdSp"] = dr["showBdPType"].ToString();
            else
                queryParams["strBdSp"] = 1;

            queryParams["OperatorId"] = UserInfo.UserID;
        }


		protected override DataTable DoQuery(DbHelper dbHelper)
		{
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);

            // These copies are taken before PTypeid is blanked below, so szPtypeId keeps the
            // page's value even if the keys match without regard to case.
            queryParams["szPtypeId"] = queryParams["ptypeid"];
            queryParams["szKtypeId"] = queryParams["ktypeid"];
            queryParams["szEtypeId"] = queryParams["etypeid"];
            queryParams["Web"] = 0;
            queryParams["UserCode"] = "";
            queryParams["FullName"]="";
            queryParams["PTypeid"]="";
            // Paging inputs are pinned to 14 rows, page 1 and GoPageFlag 1, whatever the page
            // sent.
            queryParams["PageRows"]=14;
            queryParams["GoPageFlag"]=1;
            queryParams["PageNo"]=1;
            queryParams["szPTypeKind"]="Type";
            queryParams["szPEntryCode"]="";
            // Keeps the page's unitconvert when present and otherwise defaults to 3. addColumns
            // and AddSummaryItems read it later and treat "4" as text mode.
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<int>("unitconvert") : 3;

            DataTable dt = null;

            // The procedure's rows are returned as they are; unit text appears only if
            // methodConvert is run on the table afterwards.
            dt = AppUtilsFunction.ExecuteProcedure("Comm_StockChangeRep", queryParams);
            return dt;
		}
		
		#region 辅助/自定义单位数量转换
		
		/// <summary>
		/// Each copy cell holding a nonblank, nonzero value on a row whose sonnum is "0" becomes
		/// unitsConvert text for its absolute value, with "-" added in front when the value was
		/// negative and the text is not empty. Every other copy cell is set to an empty string.
		/// </summary>
		public DataTable methodConvert(DataTable dt)
        {
            string convertStr = string.Empty;

            // Must come first, because it creates the copy columns and refreshes alist, and the
            // loop below depends on both.
            addColumns(dt);

            DataRow dr = null;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = dt.Rows[i];

                for (int j = 0; j < alist.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dt.Rows[i][alist[j].ToString()].ToString()) && Math.Abs(Convert.ToDouble(dt.Rows[i][alist[j].ToString()])) > 0 && dt.Rows[i]["sonnum"].ToString() == "0")//排除为零的数据
                    {
                        isMin = Convert.ToDouble(dt.Rows[i][alist[j].ToString()].ToString()) > 0 ? false : true;
                        convertStr = unitsConvert(dr, Math.Abs(Convert.ToDecimal(dt.Rows[i][alist[j].ToString()].ToString())));
                        dt.Rows[i][alist[j].ToString()] = isMin && !string.IsNullOrEmpty(convertStr) ? "-" + convertStr : convertStr;
                    }
                    else
                    {
                        dt.Rows[i][alist[j].ToString()] = "";
                    }
                }
            }

            return dt;
        }
		
        /// <summary>
        /// 找出需要转换的列列表
        /// </summary>
        /// <param name="dt"></param>
        public void getColumnNames(DataTable dt)
        {
            // Clearing first keeps repeated calls from stacking names. Any column whose name
            // contains "qty" in any case is stored with "1" appended, e.g. buyqty gives buyqty1.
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
        /// 添加1字段列
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable addColumns(DataTable dt)
        {
            // alist is built from the columns as they are before any copy is added, so the new
            // columns are not picked up in this pass.
            getColumnNames(dt);

            // In unitconvert mode "4" the copies are text columns that can hold unit strings;
            // otherwise they are decimal.
            bool satus = queryParams["unitconvert"].ToString() == "4";

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < alist.Count; j++)
                {
                    // Columns are created only while handling the first row, so an empty table
                    // gets no copy columns.
                    if (i == 0)
                    {
                        DataColumn dcNewColumn = new DataColumn(alist[j].ToString(), satus ? Type.GetType("System.String") : Type.GetType("System.Decimal"));
                        dcNewColumn.AllowDBNull = true;
                        dt.Columns.Add(dcNewColumn);

                    }
                    // Reads the source by stripping the trailing "1" from the copy's name, e.g.
                    // buyqty1 reads buyqty.
                    dt.Rows[i][alist[j].ToString()] = dt.Rows[i][alist[j].ToString().Remove(alist[j].ToString().Length - 1)];
                }
            }
            return dt;
        }

        /// <summary>
        /// 判断辅助换算单位
        /// 单位换算
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public string unitsConvert(DataRow dr, decimal qty)
        {
            string resultStr = string.Empty;
            decimal SaleUnitRate ;
            string currFullName = string.Empty;
            string nextFullName = string.Empty;
            decimal left = 0;

            // Walks up to three unit levels using the row's SaleUnitRate1-3 and fullname1-3. While
            // a next unit name exists, it appends the whole count of the current unit and keeps
            // the remainder. At the last level it appends qty divided by the rate, rounded to the
            // configured quantity digits. A missing rate ends the walk. Example with rates 12 and
            // 1, names box and pc, and an empty fullname3: 30 gives "2box" with 6 left, then
            // "6pc", so "2box6pc".
            for (int i = 1; i <= 3; i++)
            {
                if (!string.IsNullOrEmpty(dr["SaleUnitRate" + i.ToString()].ToString()))
                {
                    SaleUnitRate = Convert.ToDecimal(dr["SaleUnitRate" + i.ToString()]);
                    currFullName = dr["fullname" + i.ToString()].ToString();
                    nextFullName = i == 3 ? "" : dr["fullname" + (i + 1).ToString()].ToString();

                    if (qty >= SaleUnitRate)
                    {
                        left = Convert.ToDecimal(qty % SaleUnitRate);

                        if (!string.IsNullOrEmpty(nextFullName))
                        {
                            resultStr += Convert.ToDecimal((qty - left) / SaleUnitRate).ToString("f0") + currFullName;
                            qty -= Convert.ToDecimal((qty - left) / SaleUnitRate) * SaleUnitRate;
                        }
                        else
                        {
                            // When the rounded final quotient prints as "0", only the text so far
                            // is returned, so a tiny leftover adds no zero unit.
                            if (Math.Round(Convert.ToDecimal(qty / SaleUnitRate), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() == "0")
                                return resultStr;

                            return resultStr + Math.Round(Convert.ToDecimal(qty / SaleUnitRate), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + currFullName;
                        }

                    }
                    else if (qty < SaleUnitRate)
                    {
                        // When qty is below this unit and a lower unit follows, nothing is
                        // appended and qty carries on unchanged, e.g. 6 against 12 moves to the
                        // next level.
                        if (!string.IsNullOrEmpty(nextFullName))
                        {
                        }
                        else
                        {
                            if (Math.Round(Convert.ToDouble(qty / SaleUnitRate), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() == "0")
                                return resultStr;

                            return resultStr + Math.Round(Convert.ToDecimal(qty / SaleUnitRate), DigitConfig.GetRountDigit(DigitType.Qty)).ToString() + currFullName;
                        }
                    }
                }
                else
                {
                    // A level with no rate ends the conversion. If no text was built, the empty
                    // result is written by methodConvert without a minus sign.
                    return string.IsNullOrEmpty(resultStr) ? "" : resultStr;
                }

            }

            return resultStr;
        }
		
						
		#endregion 辅助/自定义单位数量转换
		

        /// <summary>
        /// Money totals are always listed. Product-specific totals are chosen by
        /// AppUtils.productName (V3, A8, QP), and four bill totals are added when SysData.IsInvoice
        /// is set. The method reads queryParams["unitconvert"], which DoQuery sets.
        /// </summary>
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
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

            // Quantity totals are left out in unitconvert mode "4", the mode in which addColumns
            // makes the quantity copies text.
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
