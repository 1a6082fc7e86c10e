/*
 * Supplies paged selector data for custom items, choosing its source by the "customitemfrom"
 * parameter: "1" reads matrix-style reference values from CustomReferenceValue, and "0" reads
 * encrypted-control entries from xw_SelfData. DoQuery builds a DataTable whose first two columns
 * are "id" and "datafrom", followed by one column per item name. ExpandColumn reports those same
 * item names as captions and data fields under the "customitem" group, so the grid can bind them.
 * Both methods read the same query parameters, so they stay in step only while "customitemid" and
 * "customitemname" describe the same item. An empty parameter set or a missing "customitemfrom"
 * yields no expanded columns and an empty table.
 */
using AjaxPro;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using System;
using System.Data;
using System.Linq;

namespace CarpaServer.Selector
{
    #region 项目选择帮助基类。项组选择

    /// <summary>
    /// 项目选择帮助基类。项组选择
    /// </summary>
    [Serializable()]
    public class CustomItemSelectorPagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public CustomItemSelectorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Keeps the caller's parameter object; DoQuery and ExpandColumn both read from it
            // later.
            this.queryParams = pageParams;
        }

        [NonSerialized]
        private IHashObject data;

        /// <summary>
        /// 扩展列
        /// </summary>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            if (queryParams.Count == 0)
            {
                return;
            }
            // Without a source selector there is no column group to describe, so info is left
            // untouched.
            if (queryParams["customitemfrom"] == null)
            {
                return;
            }
            //自定义列表名称
            info.Name = "customitem";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Any value other than "1" or "0" leaves only the group name set, with no captions
                // or fields.
                switch (queryParams["customitemfrom"].ToString())
                {
                    //在基础资料里，数据过滤器(矩阵资料添加项目)里
                    case "1":
                        CarpaServer.Common.PtypeCustomItemHelper helper = new CarpaServer.Common.PtypeCustomItemHelper(dbHelper);
                        // Each returned row names one column; caption and data field use the same
                        // name, so they match the columns DoQuery adds from xw_SelfDataType.
                        DataTable dt = helper.GetGridDataByID(queryParams["customitemid"].ToString());
                        foreach (DataRow dr in dt.Rows)
                        {
                            info.Captions.Add(dr["colname"].ToString());
                            info.DataFields.Add(dr["colname"].ToString());
                        }
                        break;
                    //加密控制
                    case "0":
                        // The single column is named after the item itself, matching the one value
                        // column DoQuery adds in this case.
                        info.Captions.Add(queryParams["customitemname"].ToString());
                        info.DataFields.Add(queryParams["customitemname"].ToString());
                        break;
                }
            }
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value can sit inside a quoted SQL literal; null passes
            // through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        private static string ToSqlInList(string ids)
        {
            // Turns an 'я'-separated id list into a quoted SQL IN list, trimming each id: for
            // example " aяb" becomes 'a','b'.
            return string.Join(",", ids.Split('я').Select(id => "'" + EscapeSql(id.Trim()) + "'").ToArray());
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            if (queryParams.Count == 0)
            {
                return new DataTable();
            }
            if (queryParams["customitemfrom"] == null)
            {
                return new DataTable();
            }
            DataTable result = new DataTable();
            switch (queryParams["customitemfrom"].ToString())
            {
                //在基础资料里，数据过滤器(矩阵资料添加项目)里
                case "1":
                    string strSql = "select ReferenId,Fullname,id from CustomReferenceValue where itemsid='" + EscapeSql(queryParams["customitemid"].ToString()) + "'";
                    if (queryParams.GetValue<string>("fullnamevalue") != null)
                    {
                        // Typed filter text uses '/' between parts while stored Fullname values
                        // use 'я', so "red/L" is searched as "redяL".
                        string fullname = queryParams.GetValue<string>("fullnamevalue").Replace('/', 'я');
                        strSql = "select ReferenId,Fullname,id from CustomReferenceValue where itemsid='" + EscapeSql(queryParams["customitemid"].ToString()) + "' and Fullname like '%" + EscapeSql(fullname) + "%' ";
                    }
                    DataTable dd = dbHelper.ExecuteSQL(strSql);
                    if (dd.Rows.Count > 0)
                    {
                        // Column names come from the ReferenId list of the first matching row
                        // only, so every row is assumed to share that list.
                        strSql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + ToSqlInList(dd.Rows[0]["ReferenId"].ToString()) + ")";
                        DataTable cc = dbHelper.ExecuteSQL(strSql);
                        result.Columns.Add("id");
                        result.Columns.Add("datafrom");
                        foreach (DataRow dr in cc.Rows)
                        {
                            result.Columns.Add(dr["colname"].ToString());
                        }
                        // Each Fullname holds comma-separated entries, and each entry becomes one
                        // row; within an entry the 'я'-separated values fill columns from index 2
                        // on, in order. For example "redяL,blueяM" gives two rows, (id, datafrom,
                        // red, L) and (id, datafrom, blue, M).
                        for (int i = 0; i < dd.Rows.Count; i++)
                        {
                            string[] strs = dd.Rows[i]["Fullname"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string str in strs)
                            {
                                string[] vs = str.Split(new char[] { 'я' }, StringSplitOptions.RemoveEmptyEntries);
                                int col = 2;
                                DataRow row1 = result.NewRow();
                                foreach (string vv in vs)
                                {
                                    row1[0] = dd.Rows[i]["id"].ToString();
                                    row1[1] = queryParams["customitemfrom"].ToString();
                                    row1[col] = vv;
                                    col = col + 1;
                                }
                                result.Rows.Add(row1);
                            }
                        }
                    }
                    else
                    {
                        // With no stored values the table still gets its id, datafrom and
                        // item-name columns, taken from the item's referenceidlist, so the grid
                        // shows its headers with no rows.
                        strSql = "select  * from customPtypeItems where id='" + EscapeSql(queryParams["customitemid"].ToString()) + "'";
                        DataTable aa = dbHelper.ExecuteSQL(strSql);
                        if (aa.Rows.Count > 0)
                        {
                            strSql = "select a._id as [id] ,a.name as colname  from xw_SelfDataType a where a._Id in (" + ToSqlInList(aa.Rows[0]["referenceidlist"].ToString()) + ")";
                            DataTable cc = dbHelper.ExecuteSQL(strSql);
                            result.Columns.Add("id");
                            result.Columns.Add("datafrom");
                            foreach (DataRow dr in cc.Rows)
                            {
                                result.Columns.Add(dr["colname"].ToString());
                            }
                        }
                    }
                    break;
                //加密控制
                case "0":
                    // Excludes deleted entries and root-level parents; here the filter text is
                    // used as typed, without the '/' replacement.
                    strSql = "select _id,FullName from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId='" + EscapeSql(queryParams["customitemid"].ToString()) + "'";
                    if (queryParams.GetValue<string>("fullnamevalue") != null)
                    {
                        strSql = "select _id,FullName from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId='" + EscapeSql(queryParams["customitemid"].ToString()) + "' and FullName like '%" + EscapeSql(queryParams["fullnamevalue"].ToString()) + "%'";
                    }
                    DataTable dd1 = dbHelper.ExecuteSQL(strSql);

                    if (dd1.Rows.Count > 0)
                    {
                        result.Columns.Add("id");
                        result.Columns.Add("datafrom");
                        result.Columns.Add(queryParams["customitemname"].ToString());
                        for (int i = 0; i < dd1.Rows.Count; i++)
                        {
                            DataRow row1 = result.NewRow();
                            row1["id"] = dd1.Rows[i]["_id"];
                            row1["datafrom"] = queryParams["customitemfrom"].ToString();
                            row1[queryParams["customitemname"].ToString()] = dd1.Rows[i]["FullName"];
                            result.Rows.Add(row1);
                        }
                    }
                    else
                    {
                        // With no matches only the item-name column is added, without id or
                        // datafrom.
                        result.Columns.Add(queryParams["customitemname"].ToString());
                    }
                    break;
            }

            return result;

        }
    }

    #endregion
}
