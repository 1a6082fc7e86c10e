/*
 * Shows a hierarchical result set as a collapsible tree grid by keeping two tables per pager in
 * the session cache. The source table holds the full tree with an isexpand flag added to each row,
 * and the expand table holds only the rows currently visible. After a query, DoAfterJoin builds
 * and caches the source table, and AfterLoad may cache a top-level-only expand table; GetQueryData
 * then serves the expand table. A TreeExpand command sent to SetState expands one row, collapses
 * one row or expands everything by copying rows between the two tables, and InvalidateCache drops
 * both tables.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Controls
{
    /// <summary>
    /// 树列表数据源
    /// </summary>
    [Serializable]
    public abstract class TreeGridDbPagerDataSourceBase : XWDbPagerDataSource, IPagerDataState, IPagerDataAfterLoad
    {
        #region 构造函数

        /// <summary>
        /// 初始化 <see cref="TreeGridDbPagerDataSourceBase"/> 类的新实例。
        /// </summary>
        /// <param name="conn">数据库连接字符串。</param>
        public TreeGridDbPagerDataSourceBase(string conn)
            : base(conn)
        {
        }

        #endregion

        #region 属性

        /// <summary>
        /// Session cache key of the visible-rows table, prefixed with PagerId so each pager keeps
        /// its own tree state.
        /// </summary>
        private string ExpandTableKey
        {
            get
            {
                return string.Format("{0}_RowExpand", PagerId);
            }
        }

        /// <summary>
        /// Session cache key of the full tree table, scoped by PagerId in the same way.
        /// </summary>
        private string SourceTableKey
        {
            get
            {
                return string.Format("{0}_SourceTable", PagerId);
            }
        }

        #endregion

        #region 字段

        /// <summary>
        /// Column holding each row's depth; AfterLoad keeps only rows where it equals 1 for the
        /// initial collapsed view.
        /// </summary>
        private const string STR_RowLevel = "rowlevel";

        /// <summary>
        /// Column added by GetSourceTable(DataTable): null on leaf rows, false on collapsed parents
        /// and true on expanded parents; RowExpand treats null the same as false.
        /// </summary>
        private const string STR_IsExpanded = "isexpand";
        
        private const string STR_SelectFildValue = "selectfildvalue";

        private const string STR_ExpandAll = "expandall";

        /// <summary>
        /// When false, GetQueryData ignores the cached tables and AfterLoad returns the full table;
        /// a TreeExpand command sets it back to true.
        /// </summary>
        private bool isShowExpandTree = true;

        /// <summary>
        /// Together with isShowExpandTree, decides whether the first load shows only level-1 rows
        /// instead of the whole tree.
        /// </summary>
        private bool isCollapse = true;
        #endregion

        #region 重写
        /// <summary>
        /// 设置查询参数。
        /// </summary>
        /// <param name="queryParams">列表查询参数。</param>
        public override void SetQueryParams(IHashObject queryParams)
        {
            base.SetQueryParams(queryParams);

            // Both flags are optional; a missing key leaves the field at its current value, which
            // starts as true.
            if (queryParams.ContainsKey("isShowExpandTree"))
            {
                isShowExpandTree = queryParams.GetValue<bool>("isShowExpandTree");
            }
            if (queryParams.ContainsKey("isCollapse"))
            {
                isCollapse = queryParams.GetValue<bool>("isCollapse");
            }
        }

        /// <summary>
        /// 执行查询操作完成后的处理过程。
        /// </summary>
        /// <param name="dbHelper">数据库助手类对象。</param>
        /// <param name="table">查询结果数据表。</param>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            // Replaces the result with a copy carrying the isexpand column, so the base class
            // receives the flagged table; the source table is cached only on the first load.
            table = GetSourceTable(table);
            
            base.DoAfterJoin(dbHelper, table);
        }

        protected override DataTable GetQueryData()
        {
            // If only the source table is cached, this returns a full copy of it, so every row is
            // shown.
            DataTable expandTable = GetExpandTable();
            if (isShowExpandTree && expandTable != null)
            {
                return expandTable;
            }
            else
            {
                return base.GetQueryData();
            }
        }

        /// <summary>
        /// 使本分页数据源内的缓存数据失效。
        /// </summary>
        public override void InvalidateCache()
        {
            base.InvalidateCache();

            ClearCache();
        }
        #endregion

        #region IPagerDataAfterLoad 成员

        /// <summary>
        /// On a first collapsed load this narrows the result to top-level rows and caches them;
        /// otherwise the table passes through unchanged.
        /// </summary>
        DataTable IPagerDataAfterLoad.AfterLoad(DbHelper dbHelper, DataTable table)
        {
            return GetExpandTable(table);
        }

        #endregion

        #region IPagerDataState 成员

        void IPagerDataState.SetState(object state)
        {
            IHashObject queryParams = (IHashObject)state;
            string command = queryParams.GetValue<string>("Command");
            IHashObject data = queryParams.GetValue<IHashObject>("Data");

            // Data for TreeExpand must carry isExpand, selectfildvalue, ExpandDataField and
            // expandall; any other command goes to the base state handling.
            if (command == "TreeExpand")
            {
                isShowExpandTree = true;
                TreeExpand(data);
            }
            else
            {
                base.SetState(state);
            }
        }

        #endregion

        #region 辅助方法
        private DataTable GetExpandTable()
        {
            // With no visible table cached, builds an uncached copy of every source row;
            // TreeExpand later stores that copy.
            DataTable expandTable = GetCache(ExpandTableKey) as DataTable;
            DataTable sourceTable = GetCache(SourceTableKey) as DataTable;
            if (expandTable == null && sourceTable != null)
            {
                expandTable = sourceTable.Clone();
                for (int i = 0; i < sourceTable.Rows.Count; i++)
                {
                    DataRow row = sourceTable.Rows[i];
                    expandTable.Rows.Add(row.ItemArray);
                }
            }
            return expandTable;
        }

        private DataTable GetExpandTable(DataTable sourceTable)
        {
            // The cache check makes this filtering run once per pager until InvalidateCache clears
            // the key; later loads return the source table unfiltered.
            if (isShowExpandTree && isCollapse && GetCache(ExpandTableKey) == null)
            {
                DataView dataView = sourceTable.DefaultView;
                dataView.RowFilter = String.Format("{0} = 1", STR_RowLevel);
                // ToTable copies only the rows that pass the rowlevel = 1 filter into a new table.
                DataTable dataTable = dataView.ToTable();
                CacheDataTable(dataTable, ExpandTableKey);

                return dataTable;
            }
            return sourceTable;
        }

        private void TreeExpand(IHashObject data)
        {
            DataTable dataTable = GetExpandTable();
            DataTable sourceDataTable = GetSourceTable();
            // Each getter rebuilds its table from the other, so only losing both from the session
            // is fatal, and that case is reported as a session timeout.
            if (sourceDataTable == null && dataTable == null)
            {
                throw new Exception("会话超时");
            }
            // Stores the visible table built by GetExpandTable() so later requests find it under
            // the pager's key.
            if (GetCache(ExpandTableKey) == null)
            {
                AddCache(ExpandTableKey, dataTable);
            }
            bool isExpand = data.GetValue<bool>("isExpand");
            string selectFildValue = data.GetValue<string>(STR_SelectFildValue);
            string expandDataField = data.GetValue<string>("ExpandDataField");
            bool expandAll = data.GetValue<bool>(STR_ExpandAll);
            // expandall takes precedence over isExpand; with both false, the selected row is
            // collapsed.
            if (expandAll)
            {
                ExpandAll(dataTable, sourceDataTable);
            }
            else if (isExpand)
            {
                RowExpand(dataTable, sourceDataTable, selectFildValue, expandDataField);
            }
            else
            {
                RowNoExpand(dataTable, sourceDataTable, selectFildValue, expandDataField);
            }
        }

        private DataTable GetSourceTable()
        {
            DataTable sourceTable = GetCache(SourceTableKey) as DataTable;
            DataTable expandTable = GetCache(ExpandTableKey) as DataTable;
            // Mirror of GetExpandTable(): with only the visible table cached, its rows are copied
            // into a new source table, and this copy is cached.
            if (sourceTable == null && expandTable != null)
            {
                sourceTable = expandTable.Clone();
                foreach (DataRow dataRow in expandTable.Rows)
                {
                    sourceTable.Rows.Add(dataRow.ItemArray);
                }
                AddCache(SourceTableKey, sourceTable);
            }
            return sourceTable;
        }

        private DataTable GetSourceTable(DataTable table)
        {
            // Adds the column to the caller's table before cloning, so the clone's schema includes
            // it.
            table.Columns.Add(STR_IsExpanded, typeof(bool));
            DataTable dataTable = table.Clone();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow dataRow = table.Rows[i];
                // Rows with children start collapsed, with 0 stored as false in this bool column,
                // while leaf rows keep DBNull; sonnum must convert to an integer.
                if (Convert.ToInt32(dataRow["sonnum"]) > 0)
                {
                    dataRow[STR_IsExpanded] = 0;
                }
                dataTable.Rows.Add(dataRow.ItemArray);
            }

            if (GetCache(SourceTableKey) as DataTable == null)
            {
                CacheDataTable(dataTable, SourceTableKey);
            }
            return dataTable;
        }

        private void CacheDataTable(DataTable dataTable, string cacheKey)
        {
            if (dataTable == null)
                return;
            // Stores a row-by-row copy, so the table returned to the caller and the cached table
            // are separate objects.
            DataTable saveDataTable = dataTable.Clone();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                saveDataTable.Rows.Add(dataRow.ItemArray);
            }
            AddCache(cacheKey, saveDataTable);
        }

        private void RowNoExpand(DataTable dataTable, DataTable sourceDataTable, string pid, string key)
        {
            DataView dataView = dataTable.DefaultView;
            if (!string.IsNullOrEmpty(pid))
            {
                // A prefix match selects the row and every row whose code starts with it; for
                // example, pid 0001 matches 0001, 00010001 and 000100010001.
                dataView.RowFilter = String.Format("{0} like '{1}%'", key, pid);
            }
            else
            {
                // With no pid, the filter selects rows whose key is empty or null.
                string rowFilter = string.IsNullOrEmpty(pid) ? "{0} = '{1}' or {0} is null" : "{0} = '{1}'";
                dataView.RowFilter = string.Format(rowFilter, key, pid);
            }

            if (dataView.Count > 0)
            {
                // The first row in the view is taken as the parent being collapsed and is marked
                // false.
                dataView[0][STR_IsExpanded] = 0;
            }

            int index = FindRowIndex(sourceDataTable, pid, key);
            if (index > -1)
            {
                sourceDataTable.Rows[index][STR_IsExpanded] = 0;
            }

            // Deletes from the end down to index 1 so the remaining indexes stay valid as the view
            // shrinks, keeping only view row 0; in the example, 00010001 and 000100010001 are
            // removed.
            for (int i = dataView.Count - 1; i > 0; i--)
            {
                dataView.Delete(i);
            }
            // Clears the filter so the DefaultView shows every remaining row again.
            dataView.RowFilter = "";
        }

        private void ExpandAll(DataTable dataTable, DataTable sourceDataTable)
        {
            // Rebuilds the visible table as an in-order copy of all source rows.
            dataTable.Clear();
            for (int i = 0; i < sourceDataTable.Rows.Count; i++)
            {
                DataRow dataRow = sourceDataTable.Rows[i];
                // Parents are marked expanded in the source row before it is copied, so the
                // visible row gets the same flag; sonnum must parse as an integer.
                if (int.Parse(dataRow["sonnum"].ToString()) > 0)
                    dataRow[STR_IsExpanded] = 1;
                DataRow newDataRow = dataTable.NewRow();
                newDataRow.ItemArray = sourceDataTable.Rows[i].ItemArray;
                dataTable.Rows.InsertAt(newDataRow, i);
            }
        }

        private void RowExpand(DataTable dataTable, DataTable sourceDataTable, string pid, string key)
        {
            // pid must name a row in both tables; otherwise FindRowIndex returns -1 and Rows[-1]
            // throws.
            int rowIndex = FindRowIndex(dataTable, pid, key);
            int sourceRowIndex = FindRowIndex(sourceDataTable, pid, key);
            DataRow expandRow = sourceDataTable.Rows[sourceRowIndex];
            expandRow[STR_IsExpanded] = 1;
            dataTable.Rows[rowIndex][STR_IsExpanded] = 1;
            // Descendants are recognised by code length alone, so source rows must be ordered with
            // each subtree directly following its parent and having longer codes.
            int codeLenth = expandRow[key].ToString().Length;
            string noExpandRowCode = "";
            for (int i = sourceRowIndex + 1; i < sourceDataTable.Rows.Count; i++)
            {
                int labelLenth = sourceDataTable.Rows[i][key].ToString().Length;
                // A row with an empty code takes the following rows that also have empty codes and
                // stops at the first row that has a code.
                if (codeLenth == 0)
                {
                    if (labelLenth == 0)
                    {
                        if (string.IsNullOrEmpty(sourceDataTable.Rows[i][key].ToString()))
                        {
                            DataRow newDataRow = dataTable.NewRow();
                            newDataRow.ItemArray = sourceDataTable.Rows[i].ItemArray;
                            dataTable.Rows.InsertAt(newDataRow, ++rowIndex);
                            object state = sourceDataTable.Rows[i][STR_IsExpanded];
                            if (state is System.DBNull || (bool)state == false)
                            {
                                noExpandRowCode = sourceDataTable.Rows[i][key].ToString();
                            }
                        }
                    }
                    else
                        return;
                }
                else
                {
                    if (labelLenth > codeLenth)
                    {
                        // Skips descendants of the last collapsed row inserted. Example: expanding
                        // 0001 over source rows 00010001 (collapsed), 000100010001, 00010002 and
                        // 0002 inserts 00010001, skips 000100010001, inserts 00010002 and stops at
                        // 0002.
                        if (!string.IsNullOrEmpty(noExpandRowCode)
                            && sourceDataTable.Rows[i][key].ToString().StartsWith(noExpandRowCode))
                        {
                            continue;
                        }
                        DataRow newDataRow = dataTable.NewRow();
                        newDataRow.ItemArray = sourceDataTable.Rows[i].ItemArray;
                        // Pre-increment places each copied row directly after the previous one,
                        // below the expanded row.
                        dataTable.Rows.InsertAt(newDataRow, ++rowIndex);
                        object state = sourceDataTable.Rows[i][STR_IsExpanded];
                        if (state is System.DBNull || (bool)state == false)
                        {
                            noExpandRowCode = sourceDataTable.Rows[i][key].ToString();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        private int FindRowIndex(DataTable dataTable, string pid, string columnName)
        {
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                object value = dataTable.Rows[i][columnName];
                // A null pid matches a DBNull key; otherwise Equals compares the stored value with
                // the string, so a non-string key column never matches.
                if (pid == null && value == DBNull.Value)
                {
                    return i;
                }
                else if (value != null && value.Equals(pid))
                {
                    return i;
                }
            }
            return -1;
        }

        private void AddCache(string itemID, object data)
        {
            SessionCacheManager.Add(itemID, data);
        }

        private object GetCache(string itemID)
        {
            return SessionCacheManager.Get(itemID);
        }

        private void RemoveCache(string itemID)
        {
            SessionCacheManager.Remove(itemID);
        }

        private void ClearCache()
        {
            // Called from InvalidateCache so the next load rebuilds both tables from fresh query
            // results.
            RemoveCache(ExpandTableKey);
            RemoveCache(SourceTableKey);
        }

        #endregion
    }

    /// <summary>
    /// 树列表数据源
    /// </summary>
    [Serializable]
    public abstract class TreeGridDbPagerDataSource : TreeGridDbPagerDataSourceBase
    {
        /// <summary>
        /// 初始化 <see cref="TreeGridDbPagerDataSource"/> 类的新实例。
        /// </summary>
        /// <param name="conn">数据库连接字符串。</param>
        public TreeGridDbPagerDataSource(string conn)
            : base(conn)
        {
        }
    }
}
