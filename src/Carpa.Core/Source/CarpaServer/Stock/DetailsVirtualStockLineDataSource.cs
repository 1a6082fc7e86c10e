/*
 * Builds the rows for a paged virtual-stock detail report. DoQuery first calls SetBilltypeAndDate,
 * which writes billtype and possibly startdate and enddate back into the shared queryParams. It
 * then passes those values and the other page parameters to the stored procedure
 * Gp_VirtualStockStatus_Details. GetResultTable adds display columns to the returned table and
 * fills each row from the raw quantity columns, either as unit-translated text or as values
 * formatted by DigitConfig. AddSummaryItems names the display columns the pager totals.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.Stock
{
    [Serializable]
    public class DetailsVirtualStockLineDataSource : XWDbPagerDataSource
    {

        public DetailsVirtualStockLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object itself is stored, so values that SetBilltypeAndDate
            // writes later are visible through it.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This must run before the parameters below are read. billtype is always overwritten,
            // and the dates are overwritten when no scheme rows exist or when the scheme holds
            // startdate or enddate rows.
            SetBilltypeAndDate();         
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            // Missing keys fall back to defaults here: showzeroqty "1", unitconvert "3",
            // showstockstop 0, and empty strings for the id, date and billtype filters; the stored
            // procedure decides what each value means.
            dbHelper.AddParameter("@szKtypeId", queryParams.GetValue<string>("ktypeid", ""));
            dbHelper.AddParameter("@showzeroqty", queryParams.GetValue<string>("showzeroqty", "1"));
            dbHelper.AddParameter("@stypeid", queryParams.GetValue<string>("stypeid", ""));
            // Unlike the other values, this one comes from the user's configuration, not from the
            // page parameters.
            dbHelper.AddParameter("@virtualqtysql", UserConfig.VirtualQtySQL);
            dbHelper.AddParameter("@unitconvert", queryParams.GetValue<string>("unitconvert", "3"));
            dbHelper.AddParameter("@billtype", queryParams.GetValue<string>("billtype", ""));
            dbHelper.AddParameter("@startdate", queryParams.GetValue<string>("startdate", ""));
            dbHelper.AddParameter("@enddate", queryParams.GetValue<string>("enddate", ""));
            dbHelper.AddParameter("@showstockstop", queryParams.GetValue<int>("showstockstop", 0));
            dbHelper.AddParameter("@ptypeid",queryParams.GetValue<string>("ptypeid",""));
            // GetResultTable reshapes the procedure's raw table in place before the pager receives
            // it.
            return GetResultTable(dbHelper.ExecuteProcedure("Gp_VirtualStockStatus_Details"));
        }

        /// <summary>
        /// 虚拟库存Start:单据类型
        /// 动态设置动标查询商品虚拟虚拟库存
        /// </summary>
        private void SetBilltypeAndDate()
        {
            var billtype = "";
            //判断预订单方案设置是否存在查询类型的单据 
            var dt = AppUtilsFunction.ExecuteSQL("SELECT b.DataField,b.DataValue   FROM dbo.Scheme a INNER JOIN SchemeDetail b ON a.SchemeId=b.SchemeId WHERE a.ReportName='sale/SaleQtySet.gaml' AND a.ETypeID='" + (UserInfo.UserID + "").Replace("'", "''") + "'");
            // With no saved scheme, a fixed bill-type list is used, and the period runs from
            // SysData.MonthProcDate to SysData.CruDate.
            if (dt.Rows.Count == 0)
            {
                billtype = "11,45,305,160,140,142,141,215";
                if (SysData.CombinAtionProduct) //开启组装制单
                    billtype += ",12,46";
                queryParams["startdate"] = SysData.MonthProcDate;
                queryParams["enddate"] = SysData.CruDate;
            }
            else
            {
                // Each scheme row is one setting. startdate and enddate rows carry the dates, and
                // for every other row DataField is appended when DataValue converts to true.
                // Example: rows (11, True), (45, False), (140, True) build "11,140,".
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["DataField"].ToString() == "startdate")
                    {
                        queryParams["startdate"] = dt.Rows[i]["DataValue"];
                        continue;
                    }
                    if (dt.Rows[i]["DataField"].ToString() == "enddate")
                    {
                        queryParams["enddate"] = dt.Rows[i]["DataValue"];
                        continue;
                    }
                    // Empty DataValue rows are skipped before conversion, because
                    // Convert.ToBoolean does not accept an empty string.
                    if (!string.IsNullOrEmpty(dt.Rows[i]["DataValue"].ToString()))
                    {
                        if (Convert.ToBoolean(dt.Rows[i]["DataValue"]))
                            billtype = billtype + dt.Rows[i]["DataField"] + ",";
                    }
                }
                // Strips the trailing comma left by the loop. If no setting was true, billtype
                // stays empty, so a scheme with every bill type off passes an empty list rather
                // than the default one.
                if (!string.IsNullOrEmpty(billtype))
                    billtype = billtype.TrimEnd(',');
            }
            // This is always written, so a billtype sent by the caller never reaches the
            // procedure.
            queryParams["billtype"] = billtype;
        }

        /// <summary>
        /// Adds display columns to the procedure's table and fills them row by row. The table must
        /// contain qty, borrowqty, lendqty, factqty, rqty, cqty, buyorderqty, saleorderqty,
        /// salecanqty, kfhqty, virtualqty, saleqty, baseunitname, unitname, unit2, sonnum and
        /// unitrate. If one of these columns is absent, the indexer throws.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            // This local holds UserConfig.DoubleUnit, not the showstockstop page parameter.
            // Together with ifdisplayunit, it decides whether quantities are shown as translated
            // unit text.
            var showstockstop = UserConfig.DoubleUnit;//双单位
            dt.Columns.Add("unitrelationship", typeof(string));//单位换算关系
            var unit = queryParams.GetValue<bool>("ifdisplayunit", false);
            // With ifdisplayunit on, the per-quantity display columns are typed string so they can
            // hold translated text; otherwise they are typed decimal.
            if (unit)
            {
                dt.Columns.Add("dwgx", typeof(string));
                dt.Columns.Add("fzsl1", typeof(string)); 
                dt.Columns.Add("fzsl2", typeof(string));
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
                dt.Columns.Add("dwgx", typeof(string));
                dt.Columns.Add("fzsl1", typeof(string));
                dt.Columns.Add("fzsl2", typeof(string));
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
            // For each row, the sum* columns receive the raw quantity values unchanged, next to
            // the formatted display columns. sumzmqty and sumjj are typed string, and the rest are
            // decimal.
            dt.Columns.Add("sumzmqty", typeof(string));
            dt.Columns.Add("sumjj", typeof(string));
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

            string baseUnitName;
            string unitName;
            decimal sonNum = 0;
            decimal unitRate = 0;
            foreach (DataRow row in dt.Rows)
            {
                row["sumzmqty"] = row["qty"];
                row["sumjj"] = row["borrowqty"];
                row["sumjc"] = row["lendqty"];
                row["sumsjczkc"] = row["factqty"];
                row["sumrkqty"] = row["rqty"];
                row["sumckqty"] = row["cqty"];
                row["sumycgdhqty"] = row["buyorderqty"];
                row["sumyxsdhqty"] = row["saleorderqty"];
                row["sumkxsdhqty"] = row["salecanqty"];
                row["sumkfhdqty"] = row["kfhqty"];
                row["sumxnkcqty"] = row["virtualqty"];
                row["sumsaleqty"] = row["saleqty"];

                baseUnitName = row["baseunitname"].ToString();
                unitName = row["unitname"].ToString();
                // Convert.ToDecimal throws on DBNull, so every row needs non-null sonnum and
                // unitrate values.
                sonNum = Convert.ToDecimal(row["sonnum"]);
                unitRate = Convert.ToDecimal(row["unitrate"]);
                // dwgx is filled only for rows with sonnum 0, both unit names set and a non-zero
                // rate. It uses unit2 rather than unitname. Example: unit2 "box", rate 12 and base
                // "pcs" give "1box=" + FormatNumberZeroQty(12, 4) + "pcs".
                if (sonNum == 0 && unitName != ""
                    && baseUnitName != "" && unitRate != 0)
                    row["dwgx"] = "1" + row["unit2"] + "" + "=" + AppUtils.FormatNumberZeroQty(unitRate, 4) + baseUnitName + "";

                else row["dwgx"] = "";


                // Rows with a non-zero sonnum get empty auxiliary text and an empty relationship.
                // For sonnum 0, unitrelationship is built even when a name is blank or the rate is
                // 0, while fzsl1 and fzsl2 fall back to "0" in that case.
                if (sonNum != 0)
                {
                    row["fzsl1"] = "";
                    row["fzsl2"] = "";
                    row["unitrelationship"] = "";
                }
                else
                {
                    row["unitrelationship"] = "1" + row["unitname"] + "" + "=" + DigitConfig.FormaDigit(Convert.ToDecimal(row["unitrate"]), DigitType.TranslateRate) + row["baseunitname"] + "";

                    //辅助单位数量
                    if (unitName != "" && baseUnitName != "" && unitRate != 0)
                    {
                        row["fzsl1"] = StockUtils.Translating(Convert.ToDecimal(row["qty"]), unitRate, baseUnitName, unitName);
                        // The guard above keeps unitrate non-zero for this division. Example: qty
                        // 30 and rate 12 give FormatNumberZeroQty(2.5, 4) followed by unitName.
                        row["fzsl2"] = AppUtils.FormatNumberZeroQty(Convert.ToDecimal(Convert.ToDecimal(row["qty"]) / Convert.ToDecimal(row["unitrate"])), 4) + unitName;
                    }
                    else
                    {
                        row["fzsl1"] = "0";
                        row["fzsl2"] = "0";
                    }

                }

                //按辅助单位
                if (unitName != "" && baseUnitName != "" && unitRate != 0 && showstockstop==true && unit==true)
                {
                    row["zmqty"] = StockUtils.Translating(Convert.ToDecimal(row["qty"]), unitRate, baseUnitName, unitName);
                    row["jj"] = StockUtils.Translating(Convert.ToDecimal(row["borrowqty"]), unitRate, baseUnitName, unitName);
                    row["jc"] = StockUtils.Translating(Convert.ToDecimal(row["lendqty"]), unitRate, baseUnitName, unitName);
                    row["sjczkc"] = StockUtils.Translating(Convert.ToDecimal(row["factqty"]), unitRate, baseUnitName, unitName);
                    row["rkqty"] = StockUtils.Translating(Convert.ToDecimal(row["rqty"]), unitRate, baseUnitName, unitName);
                    row["ckqty"] = StockUtils.Translating(Convert.ToDecimal(row["cqty"]), unitRate, baseUnitName, unitName);
                    row["kfhdqty"] = StockUtils.Translating(Convert.ToDecimal(row["kfhqty"]), unitRate, baseUnitName, unitName);
                    row["ycgdhqty"] = StockUtils.Translating(Convert.ToDecimal(row["buyorderqty"]), unitRate, baseUnitName, unitName);
                    row["yxsdhqty"] = StockUtils.Translating(Convert.ToDecimal(row["saleorderqty"]), unitRate, baseUnitName, unitName);
                    row["kxsdhqty"] = StockUtils.Translating(Convert.ToDecimal(row["salecanqty"]), unitRate, baseUnitName, unitName);
                    row["xnkcqty"] = StockUtils.Translating(Convert.ToDecimal(row["virtualqty"]), unitRate, baseUnitName, unitName);
                    row["saleqty1"] = StockUtils.Translating(Convert.ToDecimal(row["saleqty"]), unitRate, baseUnitName, unitName);
                }
                else
                {
                    row["zmqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["qty"]), DigitType.Qty);
                    row["jj"] = DigitConfig.FormattingData(Convert.ToDecimal(row["borrowqty"]), DigitType.Qty);
                    row["jc"] = DigitConfig.FormattingData(Convert.ToDecimal(row["lendqty"]), DigitType.Qty);
                    row["sjczkc"] = DigitConfig.FormattingData(Convert.ToDecimal(row["factqty"]), DigitType.Qty);
                    row["rkqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["rqty"]), DigitType.Qty);
                    row["ckqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["cqty"]), DigitType.Qty);
                    row["kfhdqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["kfhqty"]), DigitType.Qty);
                    row["ycgdhqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["buyorderqty"]), DigitType.Qty);
                    row["yxsdhqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["saleorderqty"]), DigitType.Qty);
                    row["kxsdhqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["salecanqty"]), DigitType.Qty);
                    row["xnkcqty"] = DigitConfig.FormattingData(Convert.ToDecimal(row["virtualqty"]), DigitType.Qty);
                    row["saleqty1"] = DigitConfig.FormattingData(Convert.ToDecimal(row["saleqty"]), DigitType.Qty);
                }
            }
            return dt;
        }

        /// <summary>
        /// The pager totals these display columns; saleqty1 and the sum* copies are not listed.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("zmqty");
            items.Add("xnkcqty");
            items.Add("jj");
            items.Add("jc");
            items.Add("sjczkc");
            items.Add("rkqty");
            items.Add("ckqty");
            items.Add("kfhdqty");
            items.Add("ycgdhqty");
            items.Add("yxsdhqty");
            items.Add("kxsdhqty");
        }
    }
}
