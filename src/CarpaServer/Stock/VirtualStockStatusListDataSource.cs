/*
 * Runs the virtual stock status query and shapes its result for a paged grid. The constructor
 * prepares the caller's page parameters in place. DoQuery then adds the procedure parameters and
 * calls SetBilltypeAndDate to fill billtype and the date range. It runs Gp_VirtualStockStatus
 * either through ReportSwitchHelper or directly through AppUtilsFunction, and both paths hand the
 * raw table to GetResultTable. GetResultTable adds the display, unit-conversion and sum columns
 * and fills them row by row, and AddSummaryItems links each of those sum columns to the display
 * column that shows its total.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Help;
using Newtonsoft.Json;

namespace CarpaServer.Stock
{
    /// <summary>
    /// Paged data source for the virtual stock status report. The stored procedure receives its
    /// parameters through the queryParams hash.
    /// </summary>
    [Serializable]
    public class VirtualStockStausListDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Connects the base pager with the current user's connection string and sets up the
        /// filters before any query runs.
        /// </summary>
        public VirtualStockStausListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Assigns the caller's hash object itself, not a copy, so the caller's object also
            // sees every change made below and in DoQuery.
            queryParams = pageParams;
 
            queryParams["sortfield"] = ""; //表示不抛弃存在条件“
            // These text filters are blanked whatever the caller sent, so the procedure receives
            // empty strings for them.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["area"] = "";
            queryParams["ktypename"] = pageParams["ktypename"].ToString();//这样读得值才对，因为其可能包含多个值
            // The operator comes from the session, not from the page.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("ptypecategoryid", "");
            // showzeroqty is forced to 1 on every query, whatever the page sent.
            queryParams["showzeroqty"] = 1;
        }

        //执行查询过程：重新自定义组合存储过程，重写DoQuery函数
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            #region 组织成存储过程的参数
            // Copies the page's typeid and ktypeid under the names the procedure expects. The
            // original keys stay in place.
            queryParams["Parid"] = queryParams["typeid"];//类别id
            queryParams["szKtypeId"] = queryParams["ktypeid"];//仓库id
            // The virtual quantity SQL fragment comes from user configuration and is passed to the
            // procedure as a plain parameter value.
            queryParams["virtualqtysql"] =UserConfig.VirtualQtySQL;
            queryParams.CheckSetValue("stypeid", "");//商品类型Id

            // unitconvert becomes "3" when the key is absent. When the key is present, GetValue
            // reads it with the same default.
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop",0);
            // Must run before either execution path below, because it writes billtype and, on some
            // paths, startdate and enddate.
            SetBilltypeAndDate();
            #endregion
            // When set, isSwitch means the direct procedure call is used instead of the switch
            // helper.
            bool isSwitch = false;
            DataTable dt = null;
            try
            {
                // When the switch for this report is on, the helper runs the same procedure with
                // the same parameters. When the switch is off, the direct path is chosen.
                if (ReportSwitchHelper.Switch("K03002"))
                    dt=ReportSwitchHelper.Exec("K03002", "Gp_VirtualStockStatus", queryParams, true);
                else
                    isSwitch = true;
            }
            catch {
                // Any exception from the helper sends the query down the direct path instead of
                // failing it.
                isSwitch = true;
            }
            // A null table from the helper also falls back, so the helper's table is used only
            // when it actually returned one.
            if (isSwitch || dt == null)
                return GetResultTable(AppUtilsFunction.ExecuteProcedure("Gp_VirtualStockStatus", queryParams));
            else
                return GetResultTable(dt);
        }

        /// <summary>
        /// 确定订单业务类型：默认取业务参数默认的，如果记住了上次查询的，取记忆的
        /// </summary>
        private void SetBilltypeAndDate()
        {
            string strBillType = "";
            // Loads the saved DataField/DataValue rows for the sale/SaleQtySet.gaml report and the
            // current user. Single quotes in the user id are doubled before the id is placed in
            // the SQL text.
            DataTable dtPa = AppUtilsFunction.ExecuteSQL("SELECT b.DataField,b.DataValue   FROM dbo.Scheme a INNER JOIN SchemeDetail b ON a.SchemeId=b.SchemeId WHERE a.ReportName='sale/SaleQtySet.gaml' AND a.ETypeID='" + (UserInfo.UserID + "").Replace("'", "''") + "'");
            // With no saved rows, the fixed default code list and the system date range are used,
            // and any bill type choices in queryParams are ignored.
            if (dtPa.Rows.Count == 0)
            {//默认（销售订单、销售发货单、采购订单、采购进货单、其他出入库、盘点单、报溢单、报损单、拆借单）+（组装单、拆卸单【开启组合商品】）
                strBillType = "11,45,305,160,140,142,215,402,403";
                // When combination products are enabled, two more codes are appended, giving
                // eleven codes in all.
                if (SysData.CombinAtionProduct)
                    strBillType += ",12,46";
                // Dates are set only here and in the saved-row loop. The flag branch keeps
                // whatever startdate and enddate the page sent.
                queryParams["startdate"] = SysData.MonthProcDate;
                queryParams["enddate"] =SysData.CruDate;
            }
            else
            {
                // flag means the page sent its own choices. Each code whose boolean parameter is
                // true is appended with a trailing comma, in the fixed order below; for example,
                // 402 and 11 set to true give "402,11," before trimming.
                if (queryParams.ContainsKey("flag"))//按照界面上重新点击得到的加载数据
                {
                    if (queryParams.GetValue<bool>("402"))
                        strBillType += "402,";
                    if (queryParams.GetValue<bool>("403"))
                        strBillType += "403,";
                    if (queryParams.GetValue<bool>("11"))
                        strBillType += "11,";
                    if (queryParams.GetValue<bool>("45"))
                        strBillType += "45,";
                    if (queryParams.GetValue<bool>("160"))
                        strBillType += "160,";
                    if (queryParams.GetValue<bool>("140"))
                        strBillType += "140,";
                    if (queryParams.GetValue<bool>("142"))
                        strBillType += "142,";
                    if (queryParams.GetValue<bool>("305"))
                        strBillType += "305,";
                    if (queryParams.GetValue<bool>("215"))
                        strBillType += "215,";
                    if (queryParams.GetValue<bool>("12"))
                        strBillType += "12,";
                    if (queryParams.GetValue<bool>("46"))
                        strBillType += "46,";
                }
                else
                {
                    // Without flag, the saved rows drive the query. The startdate and enddate rows
                    // set the range, and every other row with a non-empty value is read as a
                    // boolean, with its DataField appended when true.
                    for (int i = 0; i < dtPa.Rows.Count; i++)
                    {
                        if (dtPa.Rows[i]["DataField"].ToString() == "startdate")
                        {
                            queryParams["startdate"] = dtPa.Rows[i]["DataValue"];
                        }
                        else if (dtPa.Rows[i]["DataField"].ToString() == "enddate")
                        {
                            queryParams["enddate"] = dtPa.Rows[i]["DataValue"];
                        }
                        else if(!string.IsNullOrEmpty(dtPa.Rows[i]["DataValue"].ToString()))
                            if (Convert.ToBoolean(dtPa.Rows[i]["DataValue"]))
                                strBillType += dtPa.Rows[i]["DataField"] + ",";
                    }
                }
                // Removes the trailing comma left by both loops. When nothing was chosen the list
                // stays empty.
                if (!string.IsNullOrEmpty(strBillType))
                    strBillType = strBillType.TrimEnd(',');
            }
            // billtype is always overwritten, even with an empty string, so no value from an
            // earlier call survives.
            queryParams["billtype"] = strBillType;
        }

        /// <summary>
        /// Each item pairs a sum column with the display column under which its total appears.
        /// GetResultTable fills those sum columns with raw quantities, and costtotal serves as
        /// both.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sumzmqty").DisplayColumn = "zmqty";
            items.Add("sumjj").DisplayColumn = "jj";
            items.Add("sumjc").DisplayColumn = "jc";
            items.Add("sumsjczkc").DisplayColumn = "sjczkc";
            items.Add("sumrkqty").DisplayColumn = "rkqty";
            items.Add("sumckqty").DisplayColumn = "ckqty";
            items.Add("sumycgdhqty").DisplayColumn = "ycgdhqty";
            items.Add("sumyxsdhqty").DisplayColumn = "yxsdhqty";
            items.Add("sumkxsdhqty").DisplayColumn = "kxsdhqty";
            items.Add("sumkfhdqty").DisplayColumn = "kfhdqty";
            items.Add("sumxnkcqty").DisplayColumn = "xnkcqty";
            items.Add("sumsaleqty").DisplayColumn = "saleqty1";
            items.Add("costtotal").DisplayColumn = "costtotal";
        }

        /// <summary>
        /// 两个区域显示数据table
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable GetResultTable(DataTable dt)
        {          
            //是否开启双单位
            bool iftwo = UserConfig.DoubleUnit;
            //添加操作列
            dt.Columns.Add("unitrelationship", typeof(string));
            //按辅单位显示数据
            bool ifdisplay = queryParams.GetValue<bool>("ifdisplayunit", false);
            // With ifdisplayunit set, the quantity columns are strings so they can hold text with
            // unit names; otherwise they are decimals. dwgx, fzsl1 and fzsl2 are strings either
            // way.
            if (ifdisplay)
            {
                //添加辅单位转换字段
                dt.Columns.Add("dwgx", typeof(string));
                //添加数量转换字段
                dt.Columns.Add("fzsl1", typeof(string));
                dt.Columns.Add("fzsl2", typeof(string));
                //按辅单位显示数量
                dt.Columns.Add("zmqty", typeof(string));
                dt.Columns.Add("jj", typeof(string));
                dt.Columns.Add("jc", typeof(string));
                dt.Columns.Add("sjczkc", typeof(string));
                dt.Columns.Add("rkqty", typeof(string));
                dt.Columns.Add("ckqty", typeof(string));
                dt.Columns.Add("kfhdqty", typeof(string));
                dt.Columns.Add("ycgdhqty", typeof(string));
                dt.Columns.Add("yxsdhqty", typeof(string));
                dt.Columns.Add("kxsdhqty", typeof(string));
                dt.Columns.Add("xnkcqty", typeof(string));
                dt.Columns.Add("saleqty1", typeof(string));
            }
            else
            {
                //添加辅单位转换字段
                dt.Columns.Add("dwgx", typeof(string));
                //添加数量转换字段
                dt.Columns.Add("fzsl1", typeof(string));
                dt.Columns.Add("fzsl2", typeof(string));
                //主计量单位显示数量
                dt.Columns.Add("zmqty", typeof(decimal));
                dt.Columns.Add("jj", typeof(decimal));
                dt.Columns.Add("jc", typeof(decimal));
                dt.Columns.Add("sjczkc", typeof(decimal));
                dt.Columns.Add("rkqty", typeof(decimal));
                dt.Columns.Add("ckqty", typeof(decimal));
                dt.Columns.Add("kfhdqty", typeof(decimal));
                dt.Columns.Add("ycgdhqty", typeof(decimal));
                dt.Columns.Add("yxsdhqty", typeof(decimal));
                dt.Columns.Add("kxsdhqty", typeof(decimal));
                dt.Columns.Add("xnkcqty", typeof(decimal));
                dt.Columns.Add("saleqty1", typeof(decimal));
            }
            // The sum columns are always decimal and receive the unformatted quantities, so they
            // hold plain numbers even when the display columns hold text.
            dt.Columns.Add("sumzmqty", typeof(decimal));
            dt.Columns.Add("sumjj", typeof(decimal));
            dt.Columns.Add("sumjc", typeof(decimal));
            dt.Columns.Add("sumsjczkc", typeof(decimal));
            dt.Columns.Add("sumrkqty", typeof(decimal));
            dt.Columns.Add("sumckqty", typeof(decimal));
            dt.Columns.Add("sumycgdhqty", typeof(decimal));
            dt.Columns.Add("sumyxsdhqty", typeof(decimal));
            dt.Columns.Add("sumkxsdhqty", typeof(decimal));
            dt.Columns.Add("sumkfhdqty", typeof(decimal));
            dt.Columns.Add("sumxnkcqty", typeof(decimal));
            dt.Columns.Add("sumsaleqty", typeof(decimal));
            //添加辅助计量单位相关数据：赋值应该为0，没有辅计量单位，单位不全            
            dt.Columns.Add("assistantunit", typeof(string));
            decimal UnitRate = new decimal(0);//转换率
            string BaseUnitID, UnitID;
            decimal sonnum;
            foreach (DataRow dr in dt.Rows)
            {
                // Copies each raw quantity into its sum column before any formatting touches the
                // row.
                dr["sumzmqty"] = dr["qty"];
                dr["sumjj"] = dr["borrowqty"];
                dr["sumjc"] = dr["lendqty"];
                dr["sumsjczkc"] = dr["factqty"];
                dr["sumrkqty"] = dr["rqty"];
                dr["sumckqty"] = dr["cqty"];
                dr["sumycgdhqty"] = dr["buyorderqty"];
                dr["sumyxsdhqty"] = dr["saleorderqty"];
                dr["sumkxsdhqty"] = dr["salecanqty"];
                dr["sumkfhdqty"] = dr["kfhqty"];
                dr["sumxnkcqty"] = dr["virtualqty"];
                dr["sumsaleqty"] = dr["saleqty"];

                // Despite their names, these two hold unit names read from baseunitname and
                // unitname. An empty name disables every conversion below.
                BaseUnitID = dr["baseunitname"].ToString();
                UnitID = dr["unitname"].ToString();
                sonnum = Convert.ToDecimal(dr["sonnum"]);
                // A missing unit rate counts as 1.
                if (dr["unitrate"] is DBNull)
                    UnitRate = 1;
                else
                    UnitRate = Convert.ToDecimal(dr["unitrate"]);
                // dwgx is filled only when sonnum is 0, both unit names are present and the rate
                // is non-zero. The text is built as 1, unit2, =, the formatted rate, then the base
                // unit name.
                if (sonnum == 0 && UnitID != "" && BaseUnitID != "" && UnitRate != 0)
                    dr["dwgx"] ="1"+ dr["unit2"] + "=" + AppUtils.FormatNumberZeroQty(UnitRate, 4) + BaseUnitID;
                else
                    dr["dwgx"] = "";

                // A non-zero sonnum leaves all three conversion texts empty.
                if (sonnum != 0)
                {
                    dr["fzsl1"] = "";
                    dr["fzsl2"] = "";
                    dr["unitrelationship"] = "";
                }
                else
                {
                    // unitrelationship is built for every row with sonnum 0, even when a unit name
                    // is empty.
                    dr["unitrelationship"] = "1"+dr["unitname"] + "=" + DigitConfig.FormaDigit(UnitRate, DigitType.TranslateRate) + dr["baseunitname"];
                    // The non-zero rate check also guards the division two lines below.
                    if (UnitID != "" && BaseUnitID != "" && UnitRate != 0)
                    {
                        dr["fzsl1"] = StockUtils.Translating(Convert.ToDecimal(dr["qty"]), UnitRate, BaseUnitID, UnitID);
                        // fzsl2 is the main quantity expressed in the other unit. For example, qty
                        // 30 with unitrate 12 gives 30 / 12 = 2.5, which is then formatted and
                        // followed by the unit name.
                        dr["fzsl2"] = AppUtils.FormatNumberZeroQty(Convert.ToDecimal(Convert.ToDecimal(dr["qty"]) / UnitRate), 4) + UnitID;
                    }
                    else
                    {
                        // Incomplete unit data yields the literal "0" in both texts.
                        dr["fzsl1"] = "0";
                        dr["fzsl2"] = "0";
                    }
                }

                // Converted display needs complete unit data, DoubleUnit on in user config and
                // ifdisplayunit requested. Every other case falls back to the formatted main
                // quantities.
                if (UnitID != "" && BaseUnitID != "" && UnitRate != 0 && iftwo != false && ifdisplay)
                {
                    dr["zmqty"] = StockUtils.Translating(Convert.ToDecimal(dr["qty"]), UnitRate, BaseUnitID, UnitID);
                    dr["jj"] = StockUtils.Translating(Convert.ToDecimal(dr["borrowqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["jc"] = StockUtils.Translating(Convert.ToDecimal(dr["lendqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["sjczkc"] = StockUtils.Translating(Convert.ToDecimal(dr["factqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["rkqty"] = StockUtils.Translating(Convert.ToDecimal(dr["rqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["ckqty"] = StockUtils.Translating(Convert.ToDecimal(dr["cqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["kfhdqty"] = StockUtils.Translating(Convert.ToDecimal(dr["kfhqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["ycgdhqty"] = StockUtils.Translating(Convert.ToDecimal(dr["buyorderqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["yxsdhqty"] = StockUtils.Translating(Convert.ToDecimal(dr["saleorderqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["kxsdhqty"] = StockUtils.Translating(Convert.ToDecimal(dr["salecanqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["xnkcqty"] = StockUtils.Translating(Convert.ToDecimal(dr["virtualqty"]), UnitRate, BaseUnitID, UnitID);
                    dr["saleqty1"] = StockUtils.Translating(Convert.ToDecimal(dr["saleqty"]), UnitRate, BaseUnitID, UnitID);
                }
                else//按主数量
                {
                    // In the main-quantity branch, each value is formatted with the quantity digit
                    // setting and stored in whichever column type was chosen above.
                    dr["zmqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["qty"]),DigitType.Qty);
                    dr["jj"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["borrowqty"]), DigitType.Qty);
                    dr["jc"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["lendqty"]), DigitType.Qty);
                    dr["sjczkc"] = DigitConfig.FormattingData( Convert.ToDecimal(dr["factqty"]), DigitType.Qty);
                    dr["rkqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["rqty"]), DigitType.Qty);
                    dr["ckqty"] = DigitConfig.FormattingData( Convert.ToDecimal(dr["cqty"]), DigitType.Qty);
                    dr["kfhdqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["kfhqty"]), DigitType.Qty);
                    dr["ycgdhqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["buyorderqty"]), DigitType.Qty);
                    dr["yxsdhqty"] = DigitConfig.FormattingData( Convert.ToDecimal(dr["saleorderqty"]), DigitType.Qty);
                    dr["kxsdhqty"] = DigitConfig.FormattingData( Convert.ToDecimal(dr["salecanqty"]), DigitType.Qty);
                    dr["xnkcqty"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["virtualqty"]), DigitType.Qty);
                    dr["saleqty1"] = DigitConfig.FormattingData(Convert.ToDecimal(dr["saleqty"]), DigitType.Qty);
                }

            }
            // Returns the same table instance it received, now carrying the added columns.
            return dt;
        }

        /// <summary>
        /// Copies every column of the row into a new HashObject keyed by column name, taking the
        /// row's values at the time of the call.
        /// </summary>
        public IHashObject ConvertHashFromRow(DataRow dr)
        {
            IHashObject hashObject = new HashObject();

            foreach (DataColumn dc in dr.Table.Columns)
            {
                hashObject[dc.ColumnName] = dr[dc.ColumnName];
            }
            return hashObject;
        }
    }
}
