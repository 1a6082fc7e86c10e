/*
 * DoQuery runs Web_QueryAllotContinuousPrintDetail, writes assistant-unit text into each row, and
 * then has GetCustomData fill per-bill custom fields and per-product columns into the same table.
 * ExpandColumn declares the extra grid columns. Both sides use the name "datastr" plus a caption
 * from the grid config 33acb4b_Grid_0, so the values written in GetCustomData land in the columns
 * ExpandColumn declares. ChangeAssistantUnit is a separate row formatter that splits a quantity
 * into whole larger units and a remainder.
 */
using System;
using System.Collections;
using System.Linq;
using Carpa.Common;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using Carpa.XiWa.Script.Internal;
using Carpa.Web.Script.UI;

namespace CarpaServer.Vch
{
    [Serializable]
    public class AllotContinuousPrint2 : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public AllotContinuousPrint2(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable billdetail = GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryAllotContinuousPrintDetail", this.queryParams));
            // The column is added before the loop so that every row can take the value from
            // BillUtils.ChangeAssistantUnit at the end of each iteration.
            DataColumn dc = new DataColumn("customassistantunit");
            billdetail.Columns.Add(dc);
            foreach (DataRow dr in billdetail.Rows)
            {
                // Rows with an empty mqty keep the assistantunit the procedure returned; only
                // customassistantunit is filled for them.
                if (dr["mqty"].ToString().Length > 0)
                {
                    // When munit and unit are the same, the mqty count is shown with munit as it
                    // is.
                    if (dr["munit"].ToString() == dr["unit"].ToString())
                    {
                        dr["assistantunit"] = BillUtils.ReplaceZero(dr["mqty"].ToString()) + dr["munit"].ToString();
                    }
                    else
                    {
                        // The int cast truncates toward zero, so mqty 2.5 gives 0.5 and -2.5 gives
                        // -0.5; decimal.Parse throws if mqty is not numeric.
                        decimal zheng = decimal.Parse(dr["mqty"].ToString()) - (int)decimal.Parse(dr["mqty"].ToString());//取小数部分
                        // Below one larger unit, including zero and negative values, the base-unit
                        // quantity (qty with unit) is shown instead.
                        if (decimal.Parse(dr["mqty"].ToString()) < 1)
                            dr["assistantunit"] = (BillUtils.ReplaceZero(dr["qty"].ToString()) + dr["unit"].ToString());
                        else if (zheng == 0)
                            dr["assistantunit"] = (BillUtils.ReplaceZero(dr["mqty"].ToString()) + dr["munit"].ToString());
                        else
                        {
                            // In the mixed case the text is the whole part with munit, then the
                            // fraction times munitrate, rounded to four places, with unit; mqty
                            // 2.5 and munitrate 12 give 2 munit, then 6 unit.
                            dr["assistantunit"] = ((int)decimal.Parse(dr["mqty"].ToString()) + dr["munit"].ToString() + BillUtils.ReplaceZero(Math.Round((decimal.Parse(dr["mqty"].ToString()) - (int)decimal.Parse(dr["mqty"].ToString())) * decimal.Parse(dr["munitrate"].ToString()), 4).ToString()) + dr["unit"].ToString());
                        }
                    }
                }
                var hashObj=BillUtils.ChangeAssistantUnit(BillUtils.ConvertHashFromRow(dr));
                dr["customassistantunit"] = hashObj.GetValue<string>("customassistantunit");
            }
            // GetCustomData adds columns and fills values in billdetail in place, and the table it
            // returns is that same instance.
            GetCustomData(dbHelper, billdetail);
            return billdetail;
        }
        private DataTable GetCustomData(DbHelper dbHelper,DataTable billdetails)
        {
            // Collects "billnumberid,column,value" strings over all rows; the Contains check keeps
            // exact duplicates out.
            ArrayList al = new ArrayList();
            for (int h = 0; h < billdetails.Rows.Count; h++)
            {
              
                // GP_GetCustomData is called once per detail row, so a bill that appears on
                // several rows is queried several times.
                dbHelper.AddParameter("@BillNumberId", billdetails.Rows[h]["billnumberid"]);
                dbHelper.AddParameter("@BillType", billdetails.Rows[h]["billtype"]);
                dbHelper.AddParameter("@WhichCustom", "2");
                DataTable customDataTable = dbHelper.ExecuteProcedure("GP_GetCustomData");
                for (int i = 0; i < customDataTable.Rows.Count; i++)
                {
                    // Only columns from index 4 on are copied as custom fields; the first four are
                    // skipped.
                    for (int j = 4; j < customDataTable.Columns.Count; j++)
                    {
                        if (!billdetails.Columns.Contains(customDataTable.Columns[j].ColumnName))
                        {
                            // A DataColumn made without a type holds strings, so custom values are
                            // stored as text.
                            billdetails.Columns.Add(new DataColumn(customDataTable.Columns[j].ColumnName));
                        }
                        if (!al.Contains(billdetails.Rows[h]["billnumberid"].ToString()+","+ customDataTable.Columns[j].ColumnName + "," + customDataTable.Rows[i][customDataTable.Columns[j].ColumnName].ToString()))
                        {
                            al.Add(billdetails.Rows[h]["billnumberid"].ToString() + "," + customDataTable.Columns[j].ColumnName + "," + customDataTable.Rows[i][customDataTable.Columns[j].ColumnName].ToString());
                        }
                    }
                }
                // Each pass applies every entry gathered so far to all rows with a matching
                // billnumberid; a later entry for the same bill and column overwrites an earlier
                // one.
                for (int k = 0; k < billdetails.Rows.Count; k++)
                {
                    foreach (string i in al)
                    {
                        // Splitting into at most three parts keeps any commas inside the value
                        // intact.
                        string[] s = i.Split(new char[] { ',' }, 3);
                        if (s[0] == billdetails.Rows[k]["billnumberid"].ToString())
                            billdetails.Rows[k][s[1]] = s[2];
                    }
                }
            }
            // ExpandColumn reads the same grid key and CustomColumnCaptions map, so the datastr
            // columns filled here match the columns it declares.
            GridConfigData gridData = GridConfig.LoadData("33acb4b_Grid_0");
            if (gridData != null)
            {
                XWPagerDataSourceHelper.GetBaseInfoCache(XWProfileCache.Current, "ptype");
                XWProfileCache cache = XWProfileCache.Current;
                XWBaseInfoCache baseInfoCache = cache.GetBaseInfoCache("ptype");
                System.Collections.Hashtable ht = baseInfoCache.BaseInfoCache;
                for (int i = 0; i < billdetails.Rows.Count; i++)
                {
                    foreach (DictionaryEntry de in ht)
                    {
                        // The ptype cache is scanned linearly for each row, comparing keys as
                        // strings with ptypeid.
                        if (de.Key.ToString() == billdetails.Rows[i]["ptypeid"].ToString())
                        {
                            IHashObject ho = (IHashObject)ht[de.Key];
                            if (gridData.ContainsKey("CustomColumnCaptions"))
                            {
                                IHashObject dic = (IHashObject)((HashObject)gridData)["CustomColumnCaptions"];
                                foreach (string str in dic.Keys)
                                {
                                    // The field read from the ptype record is the last
                                    // "$"-separated segment of the caption key; a key "a$b$Name"
                                    // copies ho["Name"] into "datastr" plus that key's caption.
                                    string[] strs = str.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                                    string s = strs[strs.Length - 1];

                                    if (!billdetails.Columns.Contains("datastr" + dic[str].ToString()))
                                    {
                                        billdetails.Columns.Add(new DataColumn("datastr" + dic[str].ToString()));
                                    }

                                    billdetails.Rows[i]["datastr" + dic[str].ToString()] = ho[s];
                                }

                            }
                        }
                    }
                }
            }

            return billdetails;
        }

        //合计行
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The summary row totals these four columns.
            items.Add("qty");
            items.Add("total");
            items.Add("mqty");
            items.Add("nqty");
        }
        //内部转换函数
        public DataTable GetResultDataTable(DataTable dt)
        {
            // Returns the same instance it is given, so DoQuery's later edits apply to the
            // procedure's table.
            return dt;
        }

        /// <summary>
        /// 根据单箱换算率重新计算辅助单位数量
        /// </summary>
        /// <param name="data"></param>
        public void ChangeAssistantUnit(DataRow data)
        {
            // Returns with no change when either unit name is missing or is not a string, or when
            // the rate is zero; this also keeps the divisions below from dividing by zero.
            if (string.IsNullOrEmpty(data["unit1"] as string) || string.IsNullOrEmpty(data["unit2"] as string) || Convert.ToDecimal(data["unitrate1"]) == 0)
                return;
            // This is a direct unbox, so unitrate1 must hold a decimal or this line throws
            // InvalidCastException.
            decimal rate = (decimal)data["unitrate1"];

            // Builds relation text of the form 1, unit2, "=", the rate formatted by
            // NumberUtils.Format, then unit1.
            data["unitrelation"] = string.Format("{0}{1}{2}{3}{4}", "1", data["unit2"], "=", Carpa.Common.NumberUtils.Format(rate, 0, 4), data["unit1"]);

            decimal dd, dd2, dd3;
            // When isunit2 is zero, qty is counted in unit1; qty 30 with rate 12 gives dd 2, dd2
            // 2.5 and dd3 6.
            if (Convert.ToDecimal(data["isunit2"]) == 0)//修改成右的整箱数
            {
                if (Convert.ToDecimal(data["qty"]) >= 0)
                {
                    dd = Math.Floor(Convert.ToDecimal(data["qty"]) / Convert.ToDecimal(data["unitrate1"]));
                }
                else
                {
                    // For a negative qty the floor is taken on the absolute value, so -30 gives dd
                    // -2 and dd3 -6, not -3 and 6.
                    dd = -1 * Math.Floor((-1) * Convert.ToDecimal(data["qty"]) / Convert.ToDecimal(data["unitrate1"]));
                }
                dd2 = AppUtils.Round(Convert.ToDecimal(data["qty"]) / Convert.ToDecimal(data["unitrate1"]), 4);
                dd3 = Convert.ToDecimal(data["qty"]) - dd * Convert.ToDecimal(data["unitrate1"]);
            }
            else
            {
                // Here qty is counted in unit2; 2.5 with rate 12 gives dd 2, dd2 2.5 and dd3 6,
                // while -2.5 floors to -3 and gives dd3 6.
                dd = Math.Floor(Convert.ToDecimal(data["qty"]));
                dd2 = Convert.ToDecimal(data["qty"]);
                dd3 = AppUtils.Round((Convert.ToDecimal(data["qty"]) - dd) * Convert.ToDecimal(data["unitrate1"]),4);
            }
            // Writes the whole count and then the remainder, such as 2 unit2 6 unit1; "0.####"
            // drops trailing zeros and keeps at most four decimals.
            data["assistantunit"] = string.Format("{0}{1}{2}{3}", dd, data["unit2"], dd3.ToString("0.####"), data["unit1"]);
            
            // Writes the total as one decimal in unit2, such as 2.5.
            data["assistantunit1"] = string.Format("{0}{1}", dd2.ToString("0.####"), data["unit2"]);
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {         
            info.Name = "test1";

            GridConfigData gridData = GridConfig.LoadData("33acb4b_Grid_0");
            string connstr = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());
            // Dynamic columns come from the saved grid settings for element 33acb4b_Grid_0; if
            // zero rows or more than one row match, this block is skipped.
            DataTable dt = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='grid' and elementid ='33acb4b_Grid_0'");
            if (dt.Rows.Count == 1)
            {
                JavaScriptSerializer jss = JavaScriptSerializer.CreateInstance();
                IHashObject item = jss.Deserialize<IHashObject>(dt.Rows[0]["content"].ToString());
                // content is JSON, and its DynamicColumns entry maps each field key to that
                // column's settings.
                IHashObject  cachedata = (IHashObject)item["DynamicColumns"];
                int index = 0;
                foreach (string str in cachedata.Keys)
                {
                    index ++;
                    var v = (IHashObject)(cachedata[str]);
                    // Hidden columns are left out; Captions and DataFields are always appended
                    // together, so their positions stay aligned.
                    if (v.GetValue<bool>("IsVisible"))
                    {
                        // ColumnKind "2" binds the column to its DisplayField; any other kind
                        // binds it to the entry's key.
                        if (v["ColumnKind"].ToString() == "2")
                        {
                            info.Captions.Add(v.GetValue<string>("Caption"));
                            info.DataFields.Add(v.GetValue<string>("DisplayField"));
                        }
                        else
                        {
                            info.Captions.Add(v.GetValue<string>("Caption"));
                            info.DataFields.Add(str);
                        }
                    }

                }
            }
          

            if (gridData != null)
            {
                if (gridData.ContainsKey("CustomColumnCaptions"))
                {
                    IHashObject dic = (IHashObject)((HashObject)gridData)["CustomColumnCaptions"];
                    foreach (string str in dic.Keys)
                    {
                        // Caption-map columns are added after the dynamic ones and bound to
                        // "datastr" plus the caption, the same names GetCustomData fills.
                        info.Captions.Add(dic[str].ToString());
                        info.DataFields.Add("datastr" + dic[str].ToString());
                    }
                }
            }

        }
    }
}
