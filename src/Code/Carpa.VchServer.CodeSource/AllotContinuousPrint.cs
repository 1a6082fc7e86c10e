/*
 * Builds the paged rows for continuous bill printing, and the column list that goes with them.
 * DoQuery runs a stored procedure and adds a derived checker column. GetCustomData then merges
 * each bill's custom-field values and adds display columns for bound base-info fields.
 * ExpandColumn reads the same single form configuration row to build the captions and data fields
 * a grid shows. ExpandColumn and GetCustomData both flatten nested panels through GetRealData,
 * which fills the shared list li. That list must be cleared before each flattening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.Script.Internal;
using CarpaServer;
using Carpa.Web.Ajax;


namespace CarpaServer.Vch
{
    [Serializable]
    public class AllotContinuousPrint1: XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Shared accumulator for GetRealData. Every caller clears it before flattening a panel,
        /// because GetRealData only appends to it.
        /// </summary>
        private IHashObjectList li = new HashObjectList();
        public AllotContinuousPrint1(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page parameters become the parameters passed to the procedure in DoQuery.
            queryParams = pageParams;
            // The eid entry is always overwritten with the current user's id, so any value the
            // caller supplied is replaced.
            queryParams["eid"] = UserInfo.UserID;
        }

        /// <summary>
        /// The procedure's table gets the checker column first. GetCustomData then adds custom and
        /// base-info columns to that same table in place, so the returned dt carries every added
        /// column.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryContinuousPrintBill", queryParams));
            GetCustomData(dbHelper, dt);
            return dt;
        }

        /// <summary>
        /// Fills a new checker column from each row's billDetail text. It takes the third field of
        /// every segment except the last piece and joins them with semicolons.
        /// </summary>
        public DataTable GetResultDataTable(DataTable dt)
        {
            // The column is added before the loop, so rows with an empty billDetail keep DBNull in
            // it.
            dt.Columns.Add("checker");
            foreach (DataRow x in dt.Rows)
            {

                if (string.IsNullOrEmpty(x["billDetail"].ToString()))
                    continue;
                string str = string.Empty;
                // The text is split on the first separator character. Each resulting segment is
                // then split on the second separator. For example, segments "aXbXc" and "dXeXf"
                // followed by an empty trailing piece give values of length 3.
                string[] values = x["billDetail"].ToString().Split('и');

                // The last piece is skipped because it is the text after the final separator. With
                // the example above, i runs over 0 and 1 only, giving "c;f". Text with no first
                // separator yields one piece, so checker becomes an empty string.
                for (int i = 0, len = values.Length; i < len - 1; i++)
                {
                    // A segment with fewer than three fields makes index 2 throw, and that aborts
                    // the whole query.
                    if (i == 0)
                        str = values[i].Split('ж')[2];
                    else
                        str = str + ";" + values[i].Split('ж')[2];
                }
                x["checker"] = str;
            }
            return dt;
        }

        /// <summary>
        /// Recursively flattens a panel tree into li. Nodes that are containers go deeper, and
        /// every other node is appended as a leaf.
        /// </summary>
        private IHashObjectList GetRealData(IHashObject o)
        {
            // Each node must have a ChildNodes list. A missing key gives null here, and the
            // foreach would then throw.
            foreach (IHashObject oo in o["ChildNodes"] as System.Collections.IList)
            {
                // A null ControlType counts as a container, the same as the two custom panel
                // types.
                if (oo["ControlType"] == null || oo["ControlType"].ToString() == "CustomVPanel" || oo["ControlType"].ToString() == "CustomHPanel")
                {
                    GetRealData(oo);
                }
                else
                    li.Add(oo);
            }
            // Returns the shared field itself, not a copy. Callers cast it to HashObjectList and
            // iterate it before the next Clear.
            return li;
        }

        /// <summary>
        /// Builds parallel Captions and DataFields lists. Index i of one matches index i of the
        /// other, so every branch below adds to both together.
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            // Sets the expansion name to a literal, not a value taken from the configuration.
            info.Name = "test";
            String key = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());
            // Loads the form configuration. Only a result of exactly one row is used. Zero or
            // several rows leave just the fixed columns added below.
            DataTable dt = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='form' and elementid ='33acb4b_0'");
            // Ten fixed captions come first. Each one is also its own data field name.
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
            if (dt.Rows.Count == 1)
            {
                JavaScriptSerializer _ser = JavaScriptSerializer.CreateInstance();
                IHashObject obj = _ser.Deserialize<IHashObject>(dt.Rows[0]["content"].ToString());
                // A configuration without pnlList ends expansion after the fixed columns.
                if (!obj.ContainsKey("pnlList"))
                    return;
                // Assumes the deserializer turns the JSON array into object[]. Each element is a
                // panel or control descriptor.
                object[] vs = (object[])obj["pnlList"];
                foreach (object v in vs)
                {
                    IHashObject data = (IHashObject)v;
                    // A panel is processed when IsVisible is true, or when the key exists with a
                    // null value.
                    if (data.GetValue<bool>("IsVisible") || (data.ContainsKey("IsVisible") && data["IsVisible"] == null))
                    {
                        IHashObject oResult = null;
                        // A container's leaves are read one by one. A plain control is read
                        // directly in the else branch.
                        if (data["ControlType"] == null || data["ControlType"].ToString() == "CustomVPanel" || data["ControlType"].ToString() == "CustomHPanel")
                        {
                            // Cleared here because GetRealData appends to li and keeps entries
                            // from earlier panels.
                            li.Clear();
                            HashObjectList l = GetRealData(data) as HashObjectList;
                            foreach (IHashObject o in l)
                            {
                                oResult = o["Properties"] as HashObject;
                                // Controls linked to a base-info type show their DisplayField
                                // under the Label from Properties. Captions already present are
                                // skipped, so a label that repeats across panels appears once.
                                if (oResult.ContainsKey("BaseInfoTypeName"))
                                {
                                    if (oResult["BaseInfoTypeName"] != null)
                                    {
                                        // An empty BaseInfoTypeName adds nothing in this container
                                        // branch. The plain-control branch below falls back to the
                                        // control's own Label and Name instead.
                                        if (oResult["BaseInfoTypeName"].ToString().Length > 0)
                                        {
                                            if (!info.Captions.Contains(oResult.GetValue<string>("Label")))
                                            {
                                                info.Captions.Add(oResult.GetValue<string>("Label"));
                                                info.DataFields.Add(oResult["DisplayField"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!info.Captions.Contains(oResult.GetValue<string>("Label")))
                                        {
                                            info.Captions.Add(oResult.GetValue<string>("Label"));
                                            info.DataFields.Add(oResult["DisplayField"].ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    // Controls without BaseInfoTypeName but with BindTypeName use
                                    // the control's Label, not the one in Properties.
                                    if (oResult.ContainsKey("BindTypeName"))
                                    {
                                        if (oResult["BindTypeName"] != null)
                                        {
                                            if (oResult["BindTypeName"].ToString().Length > 0)
                                            {
                                                if (!info.Captions.Contains(o.GetValue<string>("Label")))
                                                {
                                                    info.Captions.Add(o.GetValue<string>("Label"));
                                                    // The field name is BindTypeName + DisplayField +
                                                    // "XIAN". For example, "etype" and "FullName" give
                                                    // "etypeFullNameXIAN". This must match the column
                                                    // name GetCustomData creates, or the grid column
                                                    // would bind to nothing.
                                                    info.DataFields.Add(oResult.GetValue<string>("BindTypeName") + oResult["DisplayField"].ToString() + "XIAN");
                                                }
                                            }
                                            else
                                            {
                                                if (!info.Captions.Contains(o.GetValue<string>("Label")))
                                                {
                                                    info.Captions.Add(o.GetValue<string>("Label"));
                                                    info.DataFields.Add(oResult.GetValue<string>("Name"));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A leaf with neither key is added under its own Label and
                                        // Name without checking the captions already present.
                                        info.Captions.Add(o.GetValue<string>("Label"));
                                        info.DataFields.Add(o.GetValue<string>("Name"));
                                    }
                                }
                            }
                        }

                        else
                        {
                            // Same decision tree applied to a top-level control, with Properties
                            // read straight from the descriptor.
                            oResult = data["Properties"] as HashObject;
                            // Here a null or empty BaseInfoTypeName still adds a column, using the
                            // descriptor's Label and Name.
                            if (oResult.ContainsKey("BaseInfoTypeName"))
                            {
                                if (oResult["BaseInfoTypeName"] != null)
                                {
                                    if (oResult["BaseInfoTypeName"].ToString().Length > 0)
                                    {
                                        info.Captions.Add(oResult.GetValue<string>("Label"));
                                        info.DataFields.Add(oResult["DisplayField"].ToString());
                                    }
                                    else
                                    {
                                        info.Captions.Add(data.GetValue<string>("Label"));
                                        info.DataFields.Add(data.GetValue<string>("Name"));
                                    }
                                }
                                else
                                {
                                    info.Captions.Add(data.GetValue<string>("Label"));
                                    info.DataFields.Add(data.GetValue<string>("Name"));
                                }
                            }
                            else
                            {
                                // A BindTypeName key with a null value adds nothing. A key that is
                                // absent falls to the else branch and adds Label and Name.
                                if (oResult.ContainsKey("BindTypeName"))
                                {
                                    if (oResult["BindTypeName"] != null)
                                    {
                                        if (oResult["BindTypeName"].ToString().Length > 0)
                                        {
                                            if (!info.Captions.Contains(data.GetValue<string>("Label")))
                                            {
                                                info.Captions.Add(data.GetValue<string>("Label"));
                                                info.DataFields.Add(oResult.GetValue<string>("BindTypeName") + oResult["DisplayField"].ToString() + "XIAN");
                                            }
                                        }
                                        else
                                        {
                                            info.Captions.Add(data.GetValue<string>("Label"));
                                            info.DataFields.Add(data.GetValue<string>("Name"));
                                        }
                                    }
                                }
                                else
                                {
                                    info.Captions.Add(data.GetValue<string>("Label"));
                                    info.DataFields.Add(data.GetValue<string>("Name"));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds custom-field values and base-info display values to billdetails in place. The
        /// caller gets the same table back.
        /// </summary>
        private DataTable GetCustomData(DbHelper dbHelper, DataTable billdetails)
        {
            // Holds "billnumberid,column,value" strings collected from every bill processed so
            // far.
            System.Collections.ArrayList arrBillNumberIdAndCustomKey = new System.Collections.ArrayList();
            for (int i = 0; i < billdetails.Rows.Count; i++)
            {
                // Parameters are added fresh for each bill, just before that bill's procedure
                // call.
                dbHelper.AddParameter("@BillNumberId", billdetails.Rows[i]["billnumberid"]);
                dbHelper.AddParameter("@BillType", billdetails.Rows[i]["billtype"]);
                dbHelper.AddParameter("@WhichCustom", "1");
                // Returns the custom values for one bill, with fields as columns.
                DataTable dtResult = dbHelper.ExecuteProcedure("GP_GetCustomData");
                for (int j = 0; j < dtResult.Rows.Count; j++)
                {
                    // Starts at index 2, so the procedure's first two columns are never copied.
                    // Every later column becomes a column of billdetails if it is not one already.
                    for (int h = 2; h < dtResult.Columns.Count; h++)
                    {
                        if (!billdetails.Columns.Contains(dtResult.Columns[h].ColumnName))
                        {
                            if (!billdetails.Columns.Contains(dtResult.Columns[h].ColumnName))
                                billdetails.Columns.Add(new DataColumn(dtResult.Columns[h].ColumnName));
                        }
                        // Identical bill, column and value triples are stored once.
                        if (!arrBillNumberIdAndCustomKey.Contains(billdetails.Rows[i]["billnumberid"].ToString() + "," + dtResult.Columns[h].ColumnName + "," + dtResult.Rows[j][dtResult.Columns[h].ColumnName].ToString()))
                        {
                            if (!arrBillNumberIdAndCustomKey.Contains(billdetails.Rows[i]["billnumberid"].ToString() + "," + dtResult.Columns[h].ColumnName + "," + dtResult.Rows[j][dtResult.Columns[h].ColumnName].ToString()))
                            {
                                arrBillNumberIdAndCustomKey.Add(billdetails.Rows[i]["billnumberid"].ToString() + "," + dtResult.Columns[h].ColumnName + "," + dtResult.Rows[j][dtResult.Columns[h].ColumnName].ToString());      
                            }
                        }
                    }
                }
                // Runs over all rows after each bill's query. A row gets the values from every
                // triple whose first part equals its billnumberid. When one column holds several
                // values, the last stored triple wins.
                for (int z = 0; z < billdetails.Rows.Count; z++)
                {
                    foreach (object obj in arrBillNumberIdAndCustomKey)
                    {
                        string str = (string)obj;
                        // Split limit 3 keeps commas inside the value, so "7,Memo,a,b" gives
                        // column "Memo" and value "a,b".
                        string[] level = str.Split(new char[] { ',' }, 3);
                        if (level[0] == billdetails.Rows[z]["billnumberid"].ToString())
                        {
                            try
                            {
                                try
                                {
                                    // A value that parses as a decimal is stored unchanged, for
                                    // example "12.50" stays "12.50".
                                    decimal v = decimal.Parse(level[2]);
                                    billdetails.Rows[z][level[1]] = level[2];
                                }
                                catch
                                {
                                    // Other values that parse as dates are rewritten as
                                    // year-month-day with no zero padding and no time part.
                                    DateTime d = DateTime.Parse(level[2]);
                                    billdetails.Rows[z][level[1]] = d.Date.Year + "-" + d.Date.Month + "-" + d.Day;
                                }
                            }
                            catch
                            {
                                // Values that are neither a number nor a date are stored as the
                                // raw string.
                                billdetails.Rows[z][level[1]] = level[2];
                            }
                        }
                    }
                }

            }


            // Pairs of "type,field", one per base-info column added below. They drive the per-row
            // lookup at the end.
            List<string> arrbaseinfo = new List<string>();
            String key = AppUtils.Md5Encrypt(UserInfo.ConnectionString.ToString());
            // Reads the same single form configuration row as ExpandColumn. The column names
            // created here must match the DataFields built there.
            DataTable dt = AppUtilsFunction.ExecuteSQL("select * from CustomFieldData where configKind='form' and elementid ='33acb4b_0'");

            if (dt.Rows.Count == 1)
            {
                JavaScriptSerializer _ser = JavaScriptSerializer.CreateInstance();
                IHashObject obj = _ser.Deserialize<IHashObject>(dt.Rows[0]["content"].ToString());
                if (!obj.ContainsKey("pnlList"))
                    return billdetails;
                object[] vs = (object[])obj["pnlList"];
                foreach (object v in vs)
                {
                    IHashObject data = (IHashObject)v;
                    // Same visibility rule as ExpandColumn.
                    if (data.GetValue<bool>("IsVisible") || (data.ContainsKey("IsVisible") && data["IsVisible"] == null))
                    {
                        IHashObject oResult = null;
                        if (data["ControlType"] == null || data["ControlType"].ToString() == "CustomVPanel" || data["ControlType"].ToString() == "CustomHPanel")
                        {
                            li.Clear();
                            HashObjectList l = GetRealData(data) as HashObjectList;
                            foreach (IHashObject o in l)
                            {
                                oResult = o["Properties"] as HashObject;
                                // Only BindTypeName gets a derived column here. BaseInfoTypeName
                                // values are expected to already be in the procedure's own
                                // columns.
                                if (oResult.ContainsKey("BindTypeName"))
                                {
                                    if (oResult["BindTypeName"] != null)
                                    {
                                        if (oResult["BindTypeName"].ToString().Length > 0)
                                        {
                                            if (!billdetails.Columns.Contains(oResult["BindTypeName"].ToString() + oResult["DisplayField"].ToString() + "XIAN"))
                                            {
                                                billdetails.Columns.Add(new DataColumn(oResult["BindTypeName"].ToString() + oResult["DisplayField"].ToString() + "XIAN"));
                                                // The pair is recorded only when its column is new.
                                                // Each type and field combination is therefore
                                                // filled once per row, even if several controls
                                                // share it.
                                                arrbaseinfo.Add(oResult["BindTypeName"].ToString() + "," + oResult["DisplayField"].ToString());
                                            }
                                        }
                                    }
                                }
                                else
                                {

                                    // The string form of IsVisible is compared with "True", and
                                    // the control must have a non-empty ControlType. Such controls
                                    // get a column named after their Label.
                                    if (o.GetValue<string>("IsVisible", "") == "True" && o.GetValue<string>("ControlType", "") != "")
                                    {
                                        if (!billdetails.Columns.Contains(o["Label"].ToString()))
                                            billdetails.Columns.Add(o["Label"].ToString());
                                    }
                                }
                            }

                        }

                        else
                        {
                            oResult = data["Properties"] as HashObject;
                            if (oResult.ContainsKey("BindTypeName"))
                            {
                                if (oResult["BindTypeName"] != null)
                                {
                                    if (oResult["BindTypeName"].ToString().Length > 0)
                                    {
                                        if (!billdetails.Columns.Contains(oResult["BindTypeName"].ToString() + oResult["DisplayField"].ToString() + "XIAN"))
                                        {
                                            billdetails.Columns.Add(new DataColumn(oResult["BindTypeName"].ToString() + oResult["DisplayField"].ToString() + "XIAN"));
                                            arrbaseinfo.Add(oResult["BindTypeName"].ToString() + "," + oResult["DisplayField"].ToString());
                                        }
                                    }

                                }
                            }
                            else
                            {
                                if (data.GetValue<string>("IsVisible", "") == "True" && data.GetValue<string>("ControlType", "") != "")
                                {
                                    if (!billdetails.Columns.Contains(data["Label"].ToString()))
                                        billdetails.Columns.Add(data["Label"].ToString());
                                }
                            }
                        }

                    }
                }
            }

            // Fills each recorded base-info column for every row, using the base-info cache of
            // that type.
            for (int z = 0; z < billdetails.Rows.Count; z++)
            {

                foreach (string sr in arrbaseinfo)
                {

                    string str = sr;

                    // Called before reading the current profile's cache, and its return value is
                    // ignored. The cache for the type is then fetched on the next lines.
                    XWPagerDataSourceHelper.GetBaseInfoCache(XWProfileCache.Current, str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    XWProfileCache xWProfileCache = XWProfileCache.Current;

                    XWBaseInfoCache bic = xWProfileCache.GetBaseInfoCache(str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    Hashtable htTable = bic.BaseInfoCache;
                    // The lookup key is this row's id column for the type, chosen by
                    // GetColumnName. For example, "btype" reads dealbtypeid and "etype" reads
                    // etypeid.
                    IHashObject ho = (HashObject)htTable[billdetails.Rows[z][GetColumnName(str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0])]];
                    // Rows whose id has no cache entry leave the column empty.
                    if (ho == null)
                        continue;
                    try
                    {
                        try
                        {
                            // Same conversion as the custom values above: numbers kept, dates
                            // reformatted, anything else stored raw.
                            decimal v = decimal.Parse(ho[str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString());
                            billdetails.Rows[z][str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0] + str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1] + "XIAN"] = ho[str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString();
                        }
                        catch
                        {
                            // Dates are stored as unpadded year-month-day text.
                            DateTime d = DateTime.Parse(ho[str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString());
                            billdetails.Rows[z][str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0] + str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1] + "XIAN"] = d.Date.Year + "-" + d.Date.Month + "-" + d.Day;
                        }
                    }
                    catch
                    {
                        // When neither parse succeeds, the raw display value is stored in the XIAN
                        // column.
                        billdetails.Rows[z][str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0] + str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1] + "XIAN"] = ho[str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[1]].ToString();
                    }

                }
            }
            // Same instance the caller passed in, now with the added columns filled.
            return billdetails;
        }
        /// <summary>
        /// Maps a type key to a table name. The jtype and gtype keys share btype, and any other key
        /// gives an empty string.
        /// </summary>
        private string GetTableName(string str)
        {
            string tableName = string.Empty;
            switch (str)
            {
                case "stype":
                    tableName = "stype";
                    break;
                case "etype":
                    tableName = "employee";
                    break;
                case "ktype":
                    tableName = "stock";
                    break;
                case "dtype":
                    tableName = "Department";
                    break;
                case "btype":
                    tableName = "btype";
                    break;
                case "jtype":
                    tableName = "btype";
                    break;
                case "gtype":
                    tableName = "btype";
                    break;
            }
            return tableName;
        }

        /// <summary>
        /// Maps a type key to the row column holding its id. For example, jtype and gtype both read
        /// btypeid, while btype reads dealbtypeid. Any other key gives an empty string.
        /// </summary>
        private string GetColumnName(string str)
        {
            string columnName = string.Empty;
            switch (str)
            {
                case "stype":
                    columnName = "stypeid";
                    break;
                case "etype":
                    columnName = "etypeid";
                    break;
                case "ktype":
                    columnName = "ktypeid";
                    break;
                case "dtype":
                    columnName = "dtypeid";
                    break;
                case "btype":
                    columnName = "dealbtypeid";
                    break;
                case "jtype":
                    columnName = "btypeid";
                    break;
                case "gtype":
                    columnName = "btypeid";
                    break;
            }
            return columnName;
        }
     }
 }
