/*
 * Supplies the rows, summary columns and extra grid columns for a continuous bill-detail print
 * grid. DoQuery runs the detail procedure and swaps the total fields through GetResultDataTable.
 * It then masks or blanks price fields and fills assistant-unit text, and GetCustomData adds
 * detail custom fields, product base-info fields and computed expression columns to the same
 * table. ExpandColumn reads the same saved grid configuration to declare captions and data fields
 * whose names must match those GetCustomData builds ("ColumnExpression" or "datastr" plus
 * caption). ExpandColumn fills datafileds, so it must run before AddSummaryItems for expression
 * columns to be summed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using System.Data;
using NPOI;
using Carpa.Web.Ajax;
using NPOI.HSSF.Extractor;
using System.Data.SqlClient;
using Carpa.XiWa.Script.Printing;
using Carpa.Common;
using Carpa.Web.Script.UI;
using Carpa.XiWa.Utilities;
using Carpa.XiWa.Script.Internal;

namespace CarpaServer.Vch
{
    [Serializable]
    public class ContinuousPrint2 : XWDbPagerDataSource, IPagerDataColumnExpand, IPagerDataInternalSummary
    {
         /// <summary>
         /// Expression column names whose TypeName is integer, unit price or amount. ExpandColumn
         /// adds them and AddSummaryItems reads them, and nothing in the class clears the list.
         /// </summary>
         List<string> datafileds = new List<string>() ;


         /// <summary>
         /// The page parameters are stored as queryParams and passed unchanged to the detail
         /// procedure, and the base source uses the current user's connection string.
         /// </summary>
         public ContinuousPrint2(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // After GetResultDataTable, "total" holds the procedure's saletotal and
            // "discounttotal" holds its original total; the masking below acts on these swapped
            // values.
            DataTable billdetails = GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryContinuousPrintDetail", queryParams));

            // Holds the custom assistant-unit text per row; DataColumnCollection.Add throws if the
            // procedure already returns a column of this name.
            DataColumn column = new DataColumn("customassistantunit");
            billdetails.Columns.Add(column);

            for (int i = 0; i < billdetails.Rows.Count; i++)
            {
                DataRow row = billdetails.Rows[i];
                //成本价为保密字段，不具备查看价格的权限，清空价格数据
                if (row["mqty"].ToString().Length > 0)
                {
                    // Masking applies only to rows with a non-empty mqty, and only when the user
                    // lacks cost-price permission and costsale is "1"; every listed price and
                    // amount becomes the text "****".
                    if (!Limit.LIMIT_CHECKCOSTPRICE && row["costsale"].ToString() == "1")
                    {
                        row["curmsaleprice"] = "****";
                        row["nsaletotal"] = "****";
                        row["nsaleprice"] = "****";
                        row["curmdiscountprice"] = "****";
                        row["total"] = "****";
                        row["ntotal"] = "****";
                        row["curmtaxprice"] = "****";
                        row["ntaxtotal"] = "****";
                        row["ntaxmoney"] = "****";
                        row["discounttotal"] = "****";
                        row["taxmoney"] = "****";
                        row["taxtotal"] = "****";

                    }
                    // With grid type 1 these discount fields are blanked whatever the permission,
                    // so masked values in curmdiscountprice and ntotal are overwritten with empty
                    // text.
                    if (UserConfig.Gridtype == 1)
                    {
                        row["discount"] = "";
                        row["curmdiscountprice"] = "";
                        row["ntotal"] = "";
                    }
                }
                // nocompleteqty is cleared on every row, and rows with an empty nunit also lose
                // unitrate so no rate shows without a unit.
                row["nocompleteqty"] = DBNull.Value;
                if (row["nunit"].ToString().Length == 0)
                {
                    row["unitrate"] = DBNull.Value;
                }

                // The row is copied into a hash for BillUtils.ChangeAssistantUnit, and only
                // customassistantunit and assistantunit are copied back into the row.
                IHashObject data = BillUtils.ChangeAssistantUnit(BillUtils.ConvertHashFromRow(row)); ;
                row["customassistantunit"] = data.GetValue<string>("customassistantunit");
                row["assistantunit"] = data.GetValue<string>("assistantunit");
            }
            // Runs after masking and works on billdetails in place, so its return value is not
            // needed here.
            GetCustomData(dbHelper, billdetails);
            return billdetails;
        }


         /// <summary>
         /// Adds columns to billdetails in place and returns the same table: custom data per detail
         /// row, product base-info values named by CustomColumnCaptions, and rounded expression
         /// results.
         /// </summary>
         private DataTable GetCustomData(DbHelper dbHelper, DataTable billdetails)
         {
             // Collects "detailId,columnName,value" strings; their values are written only in the
             // final loop, once every column exists.
             ArrayList al = new ArrayList();
             for (int i = 0; i < billdetails.Rows.Count; i++)
             {
                 // Makes one GP_GetCustomData call per detail row, so n detail rows cost n
                 // procedure calls.
                 dbHelper.AddParameter("@BillNumberId", billdetails.Rows[i]["billnumberid"]);
                 dbHelper.AddParameter("@BillType", billdetails.Rows[i]["billtype"]);
                 dbHelper.AddParameter("@WhichCustom", "2");
                 DataTable dt = dbHelper.ExecuteProcedure("GP_GetCustomData");
                 for (int j = 0; j < dt.Rows.Count; j++)
                 {
                     if (dt.Rows[j]["detailid"].ToString() == billdetails.Rows[i]["id"].ToString())
                     {
                         // Result columns from index 4 onward are the custom fields; the first
                         // four are skipped. A missing column is added on first sight, and each
                         // triple is recorded once, e.g. id 12, column "color", value "red" gives
                         // "12,color,red".
                         for (int k = 4; k < dt.Columns.Count; k++)
                         {
                             if (!billdetails.Columns.Contains(dt.Columns[k].ColumnName))
                             {
                                 billdetails.Columns.Add(new DataColumn(dt.Columns[k].ColumnName));
                                 al.Add(billdetails.Rows[i]["id"].ToString() + "," + dt.Columns[k].ColumnName + "," + dt.Rows[j][dt.Columns[k].ColumnName].ToString());
                             }
                             if (!al.Contains(billdetails.Rows[i]["id"].ToString() + "," + dt.Columns[k].ColumnName + "," + dt.Rows[j][dt.Columns[k].ColumnName].ToString()))
                                 al.Add(billdetails.Rows[i]["id"].ToString() + "," + dt.Columns[k].ColumnName + "," + dt.Rows[j][dt.Columns[k].ColumnName].ToString());
                         }
                     }
                 }
             }
             //商品自定义数据
             List<string> ColumnExpressions = new List<string>();
             string strTemp;
             string connMD5 = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());
             // Expression columns come from the saved configuration of grid 9ad635a4_Grid_0, and
             // they are added only when exactly one configuration row matches.
             DataTable dth = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='grid' and elementid ='9ad635a4_Grid_0'");
             if (dth.Rows.Count == 1)
             {
                 JavaScriptSerializer jss = JavaScriptSerializer.CreateInstance();
                 IHashObject d = jss.Deserialize<IHashObject>(dth.Rows[0]["content"].ToString());
                 IHashObject obj2 = (IHashObject)d["DynamicColumns"];
                 int index = 0;
                 foreach (string key in obj2.Keys)
                 {
                     strTemp = key;
                     index++;
                     IHashObject info2 = (IHashObject)obj2[strTemp];
                     // Only visible dynamic columns with a non-empty ColumnExpression are used.
                     // Each is stored as "name#expression#scale", e.g. caption "Margin",
                     // expression "a-b", DecimalScale 2 gives "ColumnExpressionMargin#a-b#2", so
                     // the expression must not contain '#'.
                     if (info2.GetValue<bool>("IsVisible") == true)
                     {
                         if (info2.GetValue<string>("ColumnExpression", "").ToString().Length > 0)
                         {
                             if (!billdetails.Columns.Contains("ColumnExpression" + info2.GetValue<string>("Caption")))
                             {
                                 billdetails.Columns.Add(new DataColumn("ColumnExpression" + info2.GetValue<string>("Caption")));
                                 ColumnExpressions.Add("ColumnExpression" + info2.GetValue<string>("Caption") + "#" + info2.GetValue<string>("ColumnExpression") + "#" + info2.GetValue<string>("DecimalScale"));
                             }
                         }
                     }
                 }
             }
             // The grid's CustomColumnCaptions map property keys to the captions used for product
             // base-info columns.
             GridConfigData gridData = GridConfig.LoadData("9ad635a4_Grid_0");
             XWPagerDataSourceHelper.GetBaseInfoCache(XWProfileCache.Current, "ptype");
             XWProfileCache profileCache = XWProfileCache.Current;
             XWBaseInfoCache baseInfoCache = profileCache.GetBaseInfoCache("ptype");
             // Maps product ids to product records; each row finds its product by comparing key
             // text with its ptypeid.
             Hashtable hs = baseInfoCache.BaseInfoCache;
             for (int i = 0; i < billdetails.Rows.Count; i++)
             {
                 if (gridData != null)
                 {
                     foreach (DictionaryEntry de in hs)
                     {
                         if (de.Key.ToString() == billdetails.Rows[i]["ptypeid"].ToString())
                         {
                             IHashObject k = (IHashObject)hs[de.Key];
                             if (gridData.ContainsKey("CustomColumnCaptions"))
                             {
                                 IHashObject colCaptions = (IHashObject)((HashObject)gridData)["CustomColumnCaptions"];
                                 foreach (string key in colCaptions.Keys)
                                 {
                                     string strTemp1 = key;
                                     // Keys are '$'-separated, and the last segment names the
                                     // product property, e.g. "x$color" reads k["color"] into
                                     // column "datastr" plus the caption.
                                     string[] strsProp = strTemp1.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                                     string colName = strsProp[strsProp.Length - 1];
                                     if (!billdetails.Columns.Contains("datastr" + colCaptions[key].ToString()))
                                     {
                                         billdetails.Columns.Add(new DataColumn("datastr" + colCaptions[key].ToString()));
                                     }
                                     billdetails.Rows[i]["datastr" + colCaptions[key].ToString()] = k[colName];
                                 }
                             }
                         }
                     }
                 }
                 //商品自定义表达式
                 foreach (string expression in ColumnExpressions)
                 {
                     strTemp = expression;
                     // Each row's expression is evaluated against that row, parsed as a decimal
                     // and rounded to the stored scale, e.g. a result of 3.456 with scale 2 is
                     // stored at 2 places.
                     string[] strTemps = strTemp.Split('#');
                     XWColumnExpression exp = new XWColumnExpression(strTemps[1]);
                     object val = exp.Evaluate(billdetails.Rows[i]);
                     billdetails.Rows[i][strTemps[0]] = Carpa.Common.NumberUtils.Round(decimal.Parse(val.ToString()), int.Parse(strTemps[2]));
                 }
             }
             // Custom values are written last. The split is limited to three parts, so a value
             // such as "red,blue" in "12,color,red,blue" stays whole, but ids and column names
             // must not contain commas.
             for (int i = 0; i < billdetails.Rows.Count; i++)
             {
                 foreach (string key in al)
                 {
                     string strTemp1 = key;
                     string[] strsProp = strTemp1.Split(new char[] { ',' }, 3);
                     if (strsProp[0] == billdetails.Rows[i]["id"].ToString())
                     {
                         billdetails.Rows[i][strsProp[1]] = strsProp[2];
                     }
                 }
             }
             return billdetails;
         }

         /// <summary>
         /// 添加合计栏
         /// </summary>
         /// <param name="items"></param>
         public override void AddSummaryItems(SummaryItemCollection items)
         {
             // Fixed quantity and amount columns summed in the grid's summary row; with the
             // earlier swap, "total" sums the sale totals.
             items.Add("sharefee");  // 均摊成本
             items.Add("qty");
             items.Add("total");
             items.Add("discounttotal");
             items.Add("taxtotal");
             items.Add("mqty");
             items.Add("nsaletotal"); // 成本金额
             items.Add("nqty");
             items.Add("ntotal");
             items.Add("ntaxmoney");
             items.Add("ntaxtotal");

             items.Add("discounttotal");
             items.Add("taxmoney");
             items.Add("taxtotal");
             // Numeric expression columns recorded by ExpandColumn are summed as well; the list is
             // empty if ExpandColumn has not run on this instance.
             foreach (var d in datafileds)
             {
                 items.Add(d);
             }
         }

        /// <summary>
        /// Swaps display values in place on every row: total 90 with saletotal 100 becomes total
        /// 100 and discounttotal 90. The table needs all three columns.
        /// </summary>
        public DataTable GetResultDataTable(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                object displaytotal = dr["total"];
                dr["total"] = dr["saletotal"];
                dr["discounttotal"] = displaytotal;
            }
            return dt;
        }

        /// <summary>
        /// Writes unit-relation and split-quantity text into the row. It returns early when unit1
        /// or unit2 is empty or not a string, or unitrate1 is zero; the later cast needs unitrate1
        /// stored as a decimal.
        /// </summary>
        public void ChangeAssistantUnit(DataRow data)
        {
            if (string.IsNullOrEmpty(data["unit1"] as string)
                || string.IsNullOrEmpty(data["unit2"] as string)
                || Convert.ToDecimal(data["unitrate1"]) == 0)
                return;

            decimal rate = (decimal)data["unitrate1"];

            // Writes "1" plus unit2, "=", the formatted rate and unit1, i.e. how many unit1 make
            // one unit2.
            data["unitrelation"] = string.Format("{0}{1}{2}{3}{4}",
                "1",
                data["unit2"],
                "=",
                NumberUtils.Format(rate, 0, 4),
                data["unit1"]);

            decimal firstelem = 0;
            decimal secondelem = 0;
            decimal unit2Qty = 0;

            // When isunit2 is 0, qty counts unit1. With qty 30 and rate 12, firstelem is 2,
            // secondelem 2.5 and unit2Qty is 30 - 24 = 6.
            if (Convert.ToDecimal(data["isunit2"]) == 0)
            {
                if (Convert.ToDecimal(data["qty"]) >= 0)
                {
                    firstelem = Math.Floor(Convert.ToDecimal(data["qty"]) / Convert.ToDecimal(data["unitrate1"]));
                }
                else
                {
                    // For negative qty the whole part is truncated toward zero, so qty -30 gives
                    // firstelem -2 and unit2Qty -6, both with the same sign.
                    firstelem = (-1) * Math.Floor((-1) * Convert.ToDecimal(data["qty"]) / Convert.ToDecimal(data["unitrate1"]));
                }
                secondelem = AppUtils.Round((Convert.ToDecimal(data["qty"]) / Convert.ToDecimal(data["unitrate1"])), 4);
                //小单位数
                unit2Qty = Convert.ToDecimal(data["qty"]) - firstelem * Convert.ToDecimal(data["unitrate1"]);
            }
            else
            {
                // Here qty counts unit2. With qty 2.5 and rate 12, firstelem is 2, secondelem 2.5
                // and unit2Qty is 0.5 × 12 = 6.
                firstelem = Math.Floor(Convert.ToDecimal(data["qty"]));
                secondelem = Convert.ToDecimal(data["qty"]);

                unit2Qty = AppUtils.Round((Convert.ToDecimal(data["qty"]) - firstelem) * Convert.ToDecimal(data["unitrate1"]), 4);
            }

            // With the example above this gives "2" + unit2 + "6" + unit1 and "2.5" + unit2; the
            // fractional parts print with up to four decimals and no trailing zeros.
            data["assistantunit"] = string.Format("{0}{1}{2}{3}", firstelem, data["unit2"], unit2Qty.ToString("0.####"), data["unit1"]);
            data["assistantunit1"] = string.Format("{0}{1}", secondelem.ToString("0.####"), data["unit2"]);
        }


        #region IPagerDataColumnExpand

        /// <summary>
        /// Declares the extra grid columns from the same saved configuration GetCustomData reads,
        /// and adds captions and data fields as matching pairs.
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            GridConfigData gridData = GridConfig.LoadData("9ad635a4_Grid_0");
            info.Name = "test1";
            string connMD5 = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());
            DataTable dt = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='grid' and elementid ='9ad635a4_Grid_0'");
            if (dt.Rows.Count == 1)
            {
                JavaScriptSerializer jss = JavaScriptSerializer.CreateInstance();
                IHashObject d = jss.Deserialize<IHashObject>(dt.Rows[0]["content"].ToString());
                IHashObject obj2 = (IHashObject)d["DynamicColumns"];
                int index = 0;
                foreach (string key in obj2.Keys)
                {
                    index++;
                    IHashObject info2 = (IHashObject)obj2[key];
                    if (info2.GetValue<bool>("IsVisible") == true)
                    {
                        if (info2.GetValue<string>("ColumnExpression", "").ToString().Length > 0)
                        {
                            info.Captions.Add(info2.GetValue<string>("Caption"));
                            // A non-empty DisplayField replaces the generated "ColumnExpression"
                            // plus caption field, so the grid then binds to that field instead of
                            // the computed column.
                            if (info2.GetValue<string>("DisplayField", "").ToString().Length > 0)
                                info.DataFields.Add(info2.GetValue<string>("DisplayField", ""));
                            else
                                info.DataFields.Add("ColumnExpression" + info2.GetValue<string>("Caption"));
                            // Only expression columns typed as integer, unit price or amount are
                            // recorded for summing.
                            if (info2.GetValue<string>("TypeName") == "整数" || info2.GetValue<string>("TypeName") == "单价" || info2.GetValue<string>("TypeName") == "金额")
                                datafileds.Add("ColumnExpression" + info2.GetValue<string>("Caption"));
                        }
                        else
                        {
                            // For visible columns without an expression, ColumnKind "2" binds to
                            // DisplayField; any other kind binds to the configuration key itself.
                            if (((IDictionary<string, object>)info2)["ColumnKind"].ToString() == "2")
                            {
                                info.Captions.Add(info2.GetValue<string>("Caption"));
                                info.DataFields.Add(info2.GetValue<string>("DisplayField"));
                            }
                            else
                            {
                                info.Captions.Add(info2.GetValue<string>("Caption"));
                                info.DataFields.Add(key);
                            }
                        }
                    }
                }
            }
            // Product base-info captions are appended after the dynamic columns, with the same
            // "datastr" plus caption field names that GetCustomData fills.
            if (gridData != null)
            {
                if (gridData.ContainsKey("CustomColumnCaptions"))
                {
                    IHashObject colCaptions = (IHashObject)((HashObject)gridData)["CustomColumnCaptions"];
                    foreach (string key in colCaptions.Keys)
                    {
                        info.Captions.Add(colCaptions[key].ToString());
                        info.DataFields.Add("datastr" + colCaptions[key].ToString());
                    }
                }
            }
        }

        #endregion
    }
}
