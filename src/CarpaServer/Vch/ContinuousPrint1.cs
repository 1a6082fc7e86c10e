/*
 * Builds the data source for a continuous bill print grid. DoQuery runs the bill query procedure,
 * and GetResultDataTable joins checker names out of each row's billDetail text. GetCustomData then
 * adds audit fields, per-bill custom values and base-info display columns to that same table in
 * place. The base-info columns come from a form layout stored as JSON in CustomFieldData, whose
 * panels GetRealData flattens to leaf controls through the shared li list. ExpandColumn reads the
 * same layout to declare captions and data fields, composing BindTypeName, DisplayField, "XIAN"
 * and TypeNameID into the same column names GetCustomData fills, so the two must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Vch
{
    [Serializable()]
    public class ContinuousPrint1 : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public String test;

        /// <summary>
        /// 表格行数据信息
        /// </summary>
        private string[] baseInfoLabelLists;

        /// <summary>
        /// Refers to the table last returned by DoQuery; because GetCustomData changes that table
        /// in place, it also carries every column added there.
        /// </summary>
        public DataTable tempdata = new DataTable();

        /// <summary>
        /// Accumulator that GetRealData appends leaf nodes to; callers replace it with a new list
        /// before each walk, otherwise leaves of earlier panels would be returned again.
        /// </summary>
        IHashObjectList li = new HashObjectList();
        /// <summary>
        /// 按商品明细类型查询入口构造函数
        /// </summary>
        public ContinuousPrint1(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // pageParams is kept by reference, so the eid written next also lands in the caller's
            // object and is sent with the procedure call in DoQuery.
            this.queryParams = pageParams;
            queryParams["eid"] = UserInfo.UserID;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure result must not already contain a checker column, since
            // GetResultDataTable adds one unconditionally and DataColumnCollection.Add throws on a
            // duplicate name.
            DataTable dt = GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryContinuousPrintBill", queryParams));
            tempdata = dt;
            // The return value is not needed: GetCustomData adds columns and writes values into dt
            // itself and returns that same table.
            GetCustomData(dbHelper, dt);
            return dt;
        }


        /// <summary>
        /// 自定义数据查询。
        /// </summary>
        private DataTable GetCustomData(DbHelper dbHelper, DataTable billdetails)
        {
            // Holds "billnumberid,column,value" strings gathered across all bills; an entry
            // already present is not added again, so each bill/column/value combination is applied
            // once.
            ArrayList values = new ArrayList();
            for (int i = 0; i < billdetails.Rows.Count; i++)
            {
                // These three parameters feed the GP_GetCustomData call further down in the same
                // iteration.
                dbHelper.AddParameter("@BillNumberId", billdetails.Rows[i]["billnumberid"]);
                dbHelper.AddParameter("@BillType", billdetails.Rows[i]["billtype"]);
                dbHelper.AddParameter("@WhichCustom", "1");
                // Without the cost-price right, bills flagged costsale "1" get both amount columns
                // replaced by a mask, so those columns must be able to hold text.
                if (!Limit.LIMIT_CHECKCOSTPRICE && billdetails.Rows[i]["costsale"].ToString() == "1")
                {
                    billdetails.Rows[i]["ntotalinmoney"] = "****";
                    billdetails.Rows[i]["afterpreference"] = "****";
                }

                // Audit history for one bill, read separately from the billDetail text the query
                // procedure returned.
                IHashObject ret = new BillPublicService().GetBillAuditingInfo1(billdetails.Rows[i]["billnumberid"].ToString());


                if (ret == null)
                {
                    // Substitutes a fixed billdetail value when the service returns null, so the
                    // parsing below always has a string to split.
                    ret = new HashObject(new string[] { "billdetail" }, new object[] { "ж12жж1жж1ж1жи" });
                }
                var obj = ret;
                // When the text ends with an 'и' separator, the last piece is empty and the latest
                // entry is str[Length - 2]; for example "e1иe2и" splits into e1, e2 and "", and e2
                // is used.
                string[] str = obj.GetValue<string>("billdetail").Split('и');
                if (str.Length > 1)
                {
                    // Fields are separated by 'ж'; indexes 0, 2 and 4 go to auditdate, checker and
                    // auditexplain, so the segment needs at least five fields or indexing throws.
                    string[] a = str[str.Length - 2].Split('ж');
                    if (!billdetails.Columns.Contains("auditdate"))
                    {
                        billdetails.Columns.Add(new DataColumn("auditdate"));
                    }
                    billdetails.Rows[i]["auditdate"] = a[0];
                    if (!billdetails.Columns.Contains("checker"))
                    {
                        billdetails.Columns.Add(new DataColumn("checker"));
                    }
                    // Overwrites the semicolon-joined checker list GetResultDataTable put here
                    // with the checker of this single audit entry.
                    billdetails.Rows[i]["checker"] = a[2];
                    if (!billdetails.Columns.Contains("auditexplain"))
                    {
                        billdetails.Columns.Add(new DataColumn("auditexplain"));
                    }
                    billdetails.Rows[i]["auditexplain"] = a[4];
                }


                // Each result row supplies custom values; starting a at 2 skips the first two
                // result columns, and every later column becomes a bill column of the same name.
                DataTable dt = dbHelper.ExecuteProcedure("GP_GetCustomData");
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    for (int a = 2; a < dt.Columns.Count; a++)
                    {

                        // Columns are created as untyped string columns the first time any bill's
                        // custom data names them; bills with no value for that column keep DBNull.
                        if (!billdetails.Columns.Contains(dt.Columns[a].ColumnName))
                        {
                            if (!billdetails.Columns.Contains(dt.Columns[a].ColumnName))
                                billdetails.Columns.Add(new DataColumn(dt.Columns[a].ColumnName));

                        }

                        // The key holds bill number, column and value, so one bill may collect
                        // several entries for one column when rows disagree; the entry added later
                        // is written later and wins.
                        if (!values.Contains(billdetails.Rows[i]["billnumberid"].ToString() + "," + dt.Columns[a].ColumnName + "," + dt.Rows[j][dt.Columns[a].ColumnName].ToString()))
                        {
                            if (!values.Contains(billdetails.Rows[i]["billnumberid"].ToString() + "," + dt.Columns[a].ColumnName + "," + dt.Rows[j][dt.Columns[a].ColumnName].ToString()))
                            {
                                values.Add(billdetails.Rows[i]["billnumberid"].ToString() + "," + dt.Columns[a].ColumnName + "," + dt.Rows[j][dt.Columns[a].ColumnName].ToString());
                            }
                        }
                    }
                }

                // Applies every collected entry to every row with a matching bill number; this
                // sits inside the per-bill loop, so rows of earlier bills are written again on
                // each iteration.
                for (int q = 0; q < billdetails.Rows.Count; q++)
                {
                    foreach (Object obp in values)
                    {
                        string str2 = (string)obp;
                        // Splitting into at most three parts keeps commas inside the value, e.g.
                        // "B1,memo,a,b" gives column memo and value "a,b".
                        string[] fieldParts = str2.Split(new char[] { ',' }, 3);

                        if (fieldParts[0] == billdetails.Rows[q]["billnumberid"].ToString())
                        {
                            try
                            {
                                try
                                {
                                    // Numeric text is stored unchanged; t1 only tests that it
                                    // parses.
                                    decimal t1 = decimal.Parse(fieldParts[2]);
                                    billdetails.Rows[q][fieldParts[1]] = fieldParts[2];
                                }
                                catch
                                {
                                    // Non-numeric text that parses as a date is stored as
                                    // year-month-day without zero padding, so month 5 day 7 ends
                                    // in "-5-7"; any time part is dropped.
                                    DateTime d = DateTime.Parse(fieldParts[2]);
                                    billdetails.Rows[q][fieldParts[1]] = d.Date.Year + "-" + d.Date.Month + "-" + d.Day;
                                }
                            }
                            catch
                            {
                                // Text that is neither a number nor a date is stored as it is.
                                billdetails.Rows[q][fieldParts[1]] = fieldParts[2];
                            }
                        }
                    }
                }
            }


            // Collects "BindTypeName,DisplayField,TypeNameID" entries for controls bound to base
            // info; filled from the layout below and resolved per row at the end.
            List<string> baseInfoTextList = new List<string>();

            string md5SkinID = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());// get md5 id

            // The layout is used only when exactly one stored form row matches; otherwise no
            // base-info columns are added and the table is returned as it stands.
            DataTable customFormDt = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='form' and elementid ='9ad635a4_0'");
            if (customFormDt.Rows.Count == 1)
            {

                JavaScriptSerializer serializer = JavaScriptSerializer.CreateInstance();
                IHashObject ohj = serializer.Deserialize<IHashObject>(customFormDt.Rows[0]["content"].ToString());


                // A layout without pnlList ends the method here, before any base-info values are
                // resolved.
                if (!ohj.ContainsKey("pnlList")) return billdetails;
                object[] pnlCustom_ParentLists = (object[])ohj["pnlList"];
                foreach (object a in pnlCustom_ParentLists)
                {
                    var currPropertiesPanel = (IHashObject)a;
                    // A panel counts as visible when IsVisible is true or when the key is present
                    // with a null value.
                    if (currPropertiesPanel.GetValue<bool>("IsVisible") || (currPropertiesPanel.ContainsKey("IsVisible") && currPropertiesPanel["IsVisible"] == null))
                    {
                        var dynObjectProperties = (IHashObject)null;
                        // Container panels (no ControlType, or a vertical or horizontal custom
                        // panel) are flattened to their leaf controls; any other panel is handled
                        // as a single control.
                        if (currPropertiesPanel["ControlType"] == null || (currPropertiesPanel["ControlType"].ToString() == "CustomVPanel" || currPropertiesPanel["ControlType"].ToString() == "CustomHPanel"))
                        {

                            // GetRealData only appends to li, so it must start empty for each
                            // panel.
                            li = new HashObjectList();
                            var p = GetRealData(currPropertiesPanel) as HashObjectList;

                            foreach (var b in p)
                            {
                                dynObjectProperties = b["Properties"] as HashObject;
                                if (dynObjectProperties.ContainsKey("BindTypeName"))
                                {
                                    if (dynObjectProperties["BindTypeName"] != null)
                                    {
                                        if (dynObjectProperties["BindTypeName"].ToString().Length > 0)
                                        {
                                            // A missing or null TypeNameID defaults to "3" in the
                                            // deserialized object, so the column name and list
                                            // entry below agree; each call deserializes afresh, so
                                            // the default is not kept between calls.
                                            if (!dynObjectProperties.ContainsKey("TypeNameID")) dynObjectProperties.Add("TypeNameID", "3");
                                            else
                                            {
                                                if (dynObjectProperties.GetValue<string>("TypeNameID", "3") == null) dynObjectProperties["TypeNameID"] = "3";
                                            }
                                            // Example: BindTypeName "btype", DisplayField
                                            // "fullname" and TypeNameID "3" give the column
                                            // "btypefullnameXIAN3", the same name ExpandColumn
                                            // declares as the data field.
                                            if (!billdetails.Columns.Contains(dynObjectProperties["BindTypeName"].ToString() + dynObjectProperties["DisplayField"].ToString() + "XIAN" + dynObjectProperties.GetValue<string>("TypeNameID", "3"))) billdetails.Columns.Add(new DataColumn(dynObjectProperties["BindTypeName"].ToString() + dynObjectProperties["DisplayField"].ToString() + "XIAN" + dynObjectProperties.GetValue<string>("TypeNameID", "3")));
                                            // The entry is added per control even when the column
                                            // already existed, so a repeated binding appears twice
                                            // in the list and is resolved twice.
                                            baseInfoTextList.Add(dynObjectProperties["BindTypeName"].ToString() + "," + dynObjectProperties["DisplayField"].ToString() + "," + dynObjectProperties.GetValue<string>("TypeNameID", "3"));
                                        }
                                    }
                                }
                                else
                                {
                                    // Unbound controls marked visible with a control type get a
                                    // text column named by their Label; if a custom-data column of
                                    // that name was created above, it is kept with its values.
                                    if (b.GetValue<string>("IsVisible", "") == "True" && b.GetValue<string>("ControlType", "") != "")
                                    {
                                        if (!billdetails.Columns.Contains(b["Label"].ToString()))
                                            billdetails.Columns.Add(b["Label"].ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-control panel: the same rules applied to the panel's own
                            // Properties and Label.
                            dynObjectProperties = currPropertiesPanel["Properties"] as HashObject;
                            if (dynObjectProperties.ContainsKey("BindTypeName"))
                            {
                                if (dynObjectProperties["BindTypeName"] != null)
                                {
                                    if (dynObjectProperties["BindTypeName"].ToString().Length > 0)
                                    {
                                        if (!dynObjectProperties.ContainsKey("TypeNameID")) dynObjectProperties.Add("TypeNameID", "3");
                                        else
                                        {
                                            if (dynObjectProperties.GetValue<string>("TypeNameID", "3") == null) dynObjectProperties["TypeNameID"] = "3";
                                        }
                                        if (!billdetails.Columns.Contains(dynObjectProperties["BindTypeName"].ToString() + dynObjectProperties["DisplayField"].ToString() + "XIAN" + dynObjectProperties.GetValue<string>("TypeNameID", "3")))
                                            billdetails.Columns.Add(new DataColumn(dynObjectProperties["BindTypeName"].ToString() + dynObjectProperties["DisplayField"].ToString() + "XIAN" + dynObjectProperties.GetValue<string>("TypeNameID", "3")));
                                        baseInfoTextList.Add(dynObjectProperties["BindTypeName"].ToString() + "," + dynObjectProperties["DisplayField"].ToString() + "," + dynObjectProperties.GetValue<string>("TypeNameID", "3"));
                                    }
                                }
                            }
                            else
                            {
                                if (currPropertiesPanel.GetValue<string>("IsVisible", "") == "True" && currPropertiesPanel.GetValue<string>("ControlType", "") != "")
                                {
                                    if (!billdetails.Columns.Contains(currPropertiesPanel["Label"].ToString()))
                                        billdetails.Columns.Add(currPropertiesPanel["Label"].ToString());
                                }
                            }
                        }
                    }
                }
            }


            // Fills each base-info column: the entry's type selects a cache and an id column of
            // the bill row, and the cached record's DisplayField value is copied in with the same
            // number, date and text handling used for custom values.
            for (int j = 0; j < billdetails.Rows.Count; j++)
            {
                foreach (string c in baseInfoTextList)
                {
                    string b = c;
                    Carpa.XiWa.Script.Internal.XWPagerDataSourceHelper.GetBaseInfoCache(Carpa.XiWa.Script.XWProfileCache.Current, b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    // Parts of the entry are 0 type name, 1 display field and 2 TypeNameID; the
                    // cache is chosen by the type name.
                    XWBaseInfoCache cache = Carpa.XiWa.Script.XWProfileCache.Current.GetBaseInfoCache(b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    // Example: "jtype,fullname,1" reads the row's dealbtypeid while TypeNameID "3"
                    // reads btypeid; the type must be one GetColumnName maps and the bill row must
                    // contain that id column.
                    var row = (HashObject)cache.BaseInfoCache[billdetails.Rows[j][GetColumnName(b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0], b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[2])]];
                    // Rows whose id has no cached record leave the column as it is.
                    if (row == null) continue;
                    try
                    {
                        try
                        {
                            decimal t1 = decimal.Parse((row[b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString()));
                            billdetails.Rows[j][b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0] + b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1] + "XIAN" + b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[2]] = (row[b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString());
                        }
                        catch
                        {
                            DateTime d = DateTime.Parse((row[b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString()));
                            billdetails.Rows[j][b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0] + b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1] + "XIAN" + b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[2]] = (d.Date.Year + "-" + d.Date.Month + "-" + d.Day);
                        }
                    }
                    catch
                    {
                        billdetails.Rows[j][b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0] + b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1] + "XIAN" + b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[2]] = (row[b.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString());
                    }
                }
            }
            // The same table that was passed in, now with audit, custom and base-info columns.
            return billdetails;
        }

        /// <summary>
        /// 递归 存储所有子节点 数据控件节点。  set   真实数据
        /// </summary>
        private IHashObjectList GetRealData(IHashObject o)
        {
            // Depth-first walk over ChildNodes: a node with a non-empty ChildNodes list is
            // descended into, and a node whose list is missing or empty is a leaf appended to li.
            // E.g. children [group[a, b], c] yield a, b, c in that order.
            var nodes = (IList)null;
            foreach (IHashObject node in ((IDictionary<string, object>)o)["ChildNodes"] as IList)
            {
                nodes = node.GetValue<IList>("ChildNodes", null);
                if (nodes != null)
                {
                    // The recursive call's return value is not needed because it appends to the
                    // same li.
                    if (nodes.Count > 0) GetRealData(node);
                    else li.Add(node);
                }
                else
                {
                    li.Add(node);
                }
            }
            return li;
        }


        /// <summary>
        /// Maps a base-info type name to its table; jtype and gtype share btype with btype itself,
        /// and any other name gives an empty string.
        /// </summary>
        private string GetTableName(string str)
        {
            string d = string.Empty;
            switch (str)
            {
                case "stype":
                    d = "stype";
                    break;
                case "etype":
                    d = "employee";
                    break;
                case "ktype":
                    d = "stock";
                    break;
                case "dtype":
                    d = "Department";
                    break;
                case "btype":
                    d = "btype";
                    break;
                case "jtype":
                    d = "btype";
                    break;
                case "gtype":
                    d = "btype";
                    break;
            }
            return d;
        }

        /// <summary>
        /// Maps a base-info type name to the bill column holding its id; only jtype depends on
        /// TypeID, using dealbtypeid for "1" and btypeid for any other value, and unknown names
        /// return an empty string.
        /// </summary>
        private string GetColumnName(string str, string TypeID)
        {
            string d = string.Empty;
            switch (str)
            {
                case "stype":
                    d = "stypeid";
                    break;
                case "etype":
                    d = "etypeid";
                    break;
                case "ktype":
                    d = "ktypeid";
                    break;
                case "dtype":
                    d = "dtypeid";
                    break;
                case "btype":
                    d = "dealbtypeid";
                    break;
                case "jtype":
                    if (TypeID == "1")
                    {
                        d = "dealbtypeid";
                    }
                    else
                    {
                        d = "btypeid";
                    }
                    break;
                case "gtype":
                    d = "btypeid";
                    break;
            }
            return d;
        }

        public DataTable GetResultDataTable(DataTable dt)
        {
            // Fills checker, for each row with non-empty billDetail, with field 2 of every
            // 'и'-separated segment except the last, joined by ';'. E.g. "pжqжr1иpжqжr2и" splits
            // into three pieces, the loop covers the first two and yields "r1;r2"; text with no
            // 'и' yields an empty string.
            dt.Columns.Add("checker");
            foreach (DataRow r in dt.Rows)
            {
                // Rows with empty billDetail keep checker as DBNull.
                if (string.IsNullOrEmpty(r["billDetail"].ToString()))
                {
                    continue;
                }
                else
                {
                    string str = string.Empty;
                    string[] str1 = r["billDetail"].ToString().Split('и');
                    for (int i = 0, n = str1.Length; i < n - 1; i++)
                    {
                        if (i == 0)
                        {
                            // Each segment needs at least three 'ж'-separated fields, otherwise
                            // indexing throws.
                            str = str1[i].Split('ж')[2];
                        }
                        else
                        {
                            str = str + ";" + str1[i].Split('ж')[2];
                        }
                    }
                    r["checker"] = str;
                }
            }
            return dt;
        }

        #region IPagerDataColumnExpand 成员

        /// <summary>
        /// Declares the grid columns: ten fixed company fields whose captions equal their data
        /// field names, then caption and field pairs for visible controls of the same stored layout
        /// GetCustomData reads. Captions and DataFields are always added together, keeping their
        /// indexes aligned.
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            info.Name = "test";
            string md5SkinID = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());// get md5 id

            DataTable customFormDt = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='form' and elementid ='9ad635a4_0'");
            info.Captions.Add("公司全名");
            info.DataFields.Add("公司全名");

            info.Captions.Add("公司编号");
            info.DataFields.Add("公司编号");

            info.Captions.Add("联系人");
            info.DataFields.Add("联系人");

            info.Captions.Add("地址");
            info.DataFields.Add("地址");

            info.Captions.Add("电话");
            info.DataFields.Add("电话");

            info.Captions.Add("邮编");
            info.DataFields.Add("邮编");

            info.Captions.Add("税号");
            info.DataFields.Add("税号");

            info.Captions.Add("开户银行");
            info.DataFields.Add("开户银行");

            info.Captions.Add("公司账号");
            info.DataFields.Add("公司账号");

            info.Captions.Add("公司备注");
            info.DataFields.Add("公司备注");
            // The layout part runs only when exactly one form row matches; a layout without
            // pnlList returns after the fixed fields.
            if (customFormDt.Rows.Count == 1)
            {

                JavaScriptSerializer serializer = JavaScriptSerializer.CreateInstance();
                IHashObject ohj = serializer.Deserialize<IHashObject>(customFormDt.Rows[0]["content"].ToString());


                if (!ohj.ContainsKey("pnlList")) return;
                object[] pnlCustom_ParentLists = (object[])ohj["pnlList"];
                foreach (object a in pnlCustom_ParentLists)
                {
                    var currPropertiesPanel = (IHashObject)a;
                    if (currPropertiesPanel.GetValue<bool>("IsVisible") || (currPropertiesPanel.ContainsKey("IsVisible") && currPropertiesPanel["IsVisible"] == null))
                    {
                        var dynObjectProperties = (IHashObject)null;
                        if (currPropertiesPanel["ControlType"] == null || (currPropertiesPanel["ControlType"].ToString() == "CustomVPanel" || currPropertiesPanel["ControlType"].ToString() == "CustomHPanel"))
                        {

                            li = new HashObjectList();
                            var p = GetRealData(currPropertiesPanel) as HashObjectList;

                            foreach (var b in p)
                            {
                                dynObjectProperties = b["Properties"] as HashObject;
                                // Leaf controls whose BaseInfoTypeName is non-empty or null show
                                // their DisplayField under the Properties Label, skipped when that
                                // caption is already present; an empty BaseInfoTypeName adds
                                // nothing.
                                if (dynObjectProperties.ContainsKey("BaseInfoTypeName"))
                                {
                                    if (dynObjectProperties["BaseInfoTypeName"] != null)
                                    {
                                        if (dynObjectProperties["BaseInfoTypeName"].ToString().Length > 0)
                                        {
                                            if (!info.Captions.Contains(dynObjectProperties.GetValue<string>("Label")))
                                            {
                                                info.Captions.Add(dynObjectProperties.GetValue<string>("Label"));
                                                info.DataFields.Add(dynObjectProperties["DisplayField"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!info.Captions.Contains(dynObjectProperties.GetValue<string>("Label")))
                                        {
                                            info.Captions.Add(dynObjectProperties.GetValue<string>("Label"));
                                            info.DataFields.Add(dynObjectProperties["DisplayField"].ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise a non-empty BindTypeName maps to the composed
                                    // column GetCustomData fills, checked against the leaf's
                                    // Label; an empty BindTypeName or no BindTypeName key maps the
                                    // leaf's Label to its Name without a check; a null
                                    // BindTypeName adds nothing.
                                    if (dynObjectProperties.ContainsKey("BindTypeName"))
                                    {
                                        if (dynObjectProperties["BindTypeName"] != null)
                                        {
                                            if (dynObjectProperties["BindTypeName"].ToString().Length > 0)
                                            {
                                                if (!info.Captions.Contains(b.GetValue<string>("Label")))
                                                {

                                                    info.Captions.Add(b.GetValue<string>("Label"));
                                                    // Same "3" default as in GetCustomData, so this data
                                                    // field matches the column name created there.
                                                    if (!dynObjectProperties.ContainsKey("TypeNameID")) dynObjectProperties.Add("TypeNameID", "3");
                                                    else
                                                    {
                                                        if (dynObjectProperties.GetValue<string>("TypeNameID", "3") == null) dynObjectProperties["TypeNameID"] = "3";
                                                    }
                                                    info.DataFields.Add(dynObjectProperties.GetValue<string>("BindTypeName") + dynObjectProperties["DisplayField"].ToString() + "XIAN" + dynObjectProperties["TypeNameID"].ToString());
                                                }
                                            }
                                            else
                                            {
                                                info.Captions.Add(b.GetValue<string>("Label"));
                                                info.DataFields.Add(b.GetValue<string>("Name"));

                                            }
                                        }
                                    }
                                    else
                                    {
                                        info.Captions.Add(b.GetValue<string>("Label"));
                                        info.DataFields.Add(b.GetValue<string>("Name"));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-control panel: the same mapping on the panel itself but with
                            // no caption check, so a repeated Label is added again; a null
                            // BaseInfoTypeName here falls back to the panel's Label and Name.
                            dynObjectProperties = currPropertiesPanel["Properties"] as HashObject;
                            if (dynObjectProperties.ContainsKey("BaseInfoTypeName"))
                            {
                                if (dynObjectProperties["BaseInfoTypeName"] != null)
                                {
                                    if (dynObjectProperties["BaseInfoTypeName"].ToString().Length > 0)
                                    {
                                        info.Captions.Add(dynObjectProperties.GetValue<string>("Label"));
                                        info.DataFields.Add(dynObjectProperties["DisplayField"].ToString());
                                    }
                                }
                                else
                                {
                                    info.Captions.Add(currPropertiesPanel.GetValue<string>("Label"));
                                    info.DataFields.Add(currPropertiesPanel.GetValue<string>("Name"));
                                }
                            }
                            else
                            {
                                if (dynObjectProperties.ContainsKey("BindTypeName"))
                                {
                                    if (dynObjectProperties["BindTypeName"] != null)
                                    {
                                        if (dynObjectProperties["BindTypeName"].ToString().Length > 0)
                                        {
                                            info.Captions.Add(currPropertiesPanel.GetValue<string>("Label"));
                                            if (!dynObjectProperties.ContainsKey("TypeNameID")) dynObjectProperties.Add("TypeNameID", "3");
                                            else
                                            {
                                                if (dynObjectProperties.GetValue<string>("TypeNameID", "3") == null) dynObjectProperties["TypeNameID"] = "3";
                                            }
                                            info.DataFields.Add(dynObjectProperties.GetValue<string>("BindTypeName") + dynObjectProperties["DisplayField"].ToString() + "XIAN" + dynObjectProperties["TypeNameID"].ToString());
                                        }
                                        else
                                        {
                                            info.Captions.Add(currPropertiesPanel.GetValue<string>("Label"));
                                            info.DataFields.Add(currPropertiesPanel.GetValue<string>("Name"));
                                        }
                                    }
                                }
                                else
                                {
                                    // With neither BaseInfoTypeName nor BindTypeName, the panel's
                                    // own Name is the data field.
                                    info.Captions.Add(currPropertiesPanel.GetValue<string>("Label"));
                                    info.DataFields.Add(currPropertiesPanel.GetValue<string>("Name"));
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
