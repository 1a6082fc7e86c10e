/*
 * Turns a flat query result into a cross-tab. Rows sharing the key field collapse into one row,
 * and each distinct value of the distributing field becomes a group of columns, one per show
 * field, named dtb{value}_{field}. A total group of expression columns follows the value groups.
 * DoBeforeJoin builds this table through GetDistributingTable and records the groups in
 * expandInfos. GetQueryData, AddSummaryItems and ExpandColumn read expandInfos to drop, summarize
 * and caption only the groups on the current column page. Captions come from a base-info cache
 * when DistributingBaseTypeName names a configured base-info type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    /// <summary>
    /// 样例
    /// 分布表数据表
    /// </summary>
    [Serializable]
    public abstract class DistributingDbPagerDataSourceBase : XWDbPagerDataSourceBase, IPagerDataColumnExpand
    {
        /// <summary>
        /// The defaults are ptypeid as key and ktypeid as distributing field, with empty field
        /// lists; the derived constructors in this document set their own fields after this one
        /// runs.
        /// </summary>
        public DistributingDbPagerDataSourceBase(string connectionString)
            : base(connectionString)
        {
            keyField = "ptypeid";
            distributingField = "ktypeid";
            showFields = new List<string>();
            distributingExpandColumnName = "DistributingExpand";
            hiddenFields = new List<string>();
            noSummaryFields = new List<string>();
        }

        #region 属性
        /// <summary>
        /// 数据分布表的关键字
        /// </summary>
        public string KeyField
        {
            get { return keyField; }
            set { keyField = value; }
        }

        /// <summary>
        /// 数据分布表要将这个字段的值，作为新表的列头
        /// </summary>
        public string DistributingField
        {
            get { return distributingField; }
            set { distributingField = value; }
        }
        
        /// <summary>
        /// 数据分布表后只显示下列指定的字段
        /// </summary>
        public IList<string> ShowFields
        {
            // The list is created here and filled by callers; GetDistributingTable throws if it is
            // empty when the cross-tab is built.
            get { return showFields; }
        }

        /// <summary>
        /// 隐藏的字段
        /// </summary>
        public IList<string> HiddenFields
        {
            get { return hiddenFields; }
        }

        /// <summary>
        /// 不需要汇总的字段（此字段包含在ShowFields中）
        /// </summary>
        public IList<string> NoSummaryFields
        {
            // Entries are plain show-field names; SetNoSummaryFields turns them into the column
            // names of every group, the total group included.
            get { return noSummaryFields; }
        }

        /// <summary>
        /// 分布的列名
        /// </summary>
        public string DistributingExpandColumnName
        {
            get { return distributingExpandColumnName; }
            set { distributingExpandColumnName = value; }
        }

        /// <summary>
        /// DistributingField字段关联的基础信息名（可以为空）
        /// （设置此属性后，分布列会按基础信息显示名称分布展开）
        /// </summary>
        public string DistributingBaseTypeName
        {
            get
            {
                // An empty stored name reads as null, so both cases look the same to callers.
                if (string.IsNullOrEmpty(distributingBaseTypeName))
                {
                    return null;
                }
                else
                {
                    return distributingBaseTypeName;
                }
            }
            set
            {
                // Only names that XWSettings.FindBaseInfo resolves are kept; an unknown name is
                // silently stored as null, so captions fall back to raw distributing values.
                if (string.IsNullOrEmpty(value))
                {
                    distributingBaseTypeName = null;
                }
                else
                {
                    XWBaseInfoConfig config = XWSettings.FindBaseInfo(value);
                    if (config != null)
                    {
                        distributingBaseTypeName = value;
                    }
                    else
                    {
                        distributingBaseTypeName = null;
                    }
                }
            }
        }
        /// <summary>
        /// 是否需要分页
        /// </summary>
        public bool NeedColumnPager
        {
            get { return needColumnPager; }
            set { needColumnPager = value; }
        }

        /// <summary>
        /// 分页尺寸
        /// </summary>
        public int ColumnPagerSize
        {
            // Must be positive, since the column paging divides group positions by it.
            get { return columnPagerSize; }
            set { columnPagerSize = value; }
        }

        /// <summary>
        /// 页码
        /// </summary>
        public int ColumnPagerIndex
        {
            // One-based number of the column page being shown.
            get { return columnPagerIndex; }
            set { columnPagerIndex = value; }
        }

        /// <summary>
        /// 分布字段的基础信息配置
        /// </summary>
        private XWBaseInfoConfig DistributingBaseInfoConfig
        {
            get
            {
                // Fetched once on first use and then cached; the field is NonSerialized, so it is
                // null after deserialization and is fetched again. Throws through
                // _GetBaseInfoConfig when no base type name is set.
                if (distributingBaseInfoConfig == null)
                {
                    distributingBaseInfoConfig = _GetBaseInfoConfig(distributingBaseTypeName);
                }
                return distributingBaseInfoConfig;
            }
        }

        /// <summary>
        /// 分布字段的基础信息缓存
        /// </summary>
        private XWBaseInfoCache DistributingInfoCache
        {
            get
            {
                // Loaded lazily in the same way and rebuilt after deserialization; it is only
                // reached when a base type name is set.
                if (distributingInfoCache == null)
                {
                    distributingInfoCache = _GetBaseInfoCache(distributingBaseTypeName);
                }
                return distributingInfoCache;
            }
        }
        #endregion 属性

        /// <summary>
        /// 执行查询获取数据
        /// </summary>
        protected override DataTable GetQueryData()
        {
            // The groups recorded in expandInfos decide which columns _GetColumnPagerTable removes
            // from the base result.
            DataTable dt = base.GetQueryData();
            DataTable result = _GetColumnPagerTable(dt);
            return result;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Returns an empty table unless a subclass overrides it, as the query-line source in
            // this document does.
            return new DataTable();
        }
        /// <summary>
        /// join之前将分布的列作为新的列
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        protected override DataTable DoBeforeJoin(DbHelper dbHelper, DataTable table)
        {
            // Replaces the fetched table with its cross-tab and keeps the column groups in
            // expandInfos for paging, summaries and captions.
            DataTable result = GetDistributingTable(table, keyField, distributingField, showFields, out expandInfos);

            // Counts the columns that are neither the key nor a group column. Example: a key plus
            // 2 other fields, with 3 show fields over 2 distributing values and the total group,
            // gives 1+2+9 = 12 columns, so the count is 12-1-3*3 = 2.
            otherFieldsCount = result.Columns.Count - 1 - showFields.Count * expandInfos.Count;

            return result;
        }

        /// <summary>
        /// 移除不在当前列页中的分布列
        /// </summary>
        private DataTable _GetColumnPagerTable(DataTable dt)
        {
            // Without column paging, every group column stays in the table.
            if (needColumnPager == false)
            {
                return dt;
            }

            // expandInfos is null until DoBeforeJoin has run, and the table is then returned
            // unchanged.
            if (expandInfos != null)
            {
                int columnIndex = -1;
                foreach (KeyValuePair<string, IList<string>> item in expandInfos)
                {
                    columnIndex++;
                    // Keeps the groups whose zero-based position falls in the current one-based
                    // page. Example: at size 10 and page 2, positions 10 to 19 stay; position 3
                    // gives 3/10 = 0, which is not 1, so its columns are removed. The total group
                    // is last in expandInfos and pages like any other group.
                    if ((columnIndex / columnPagerSize) == columnPagerIndex - 1)
                    {
                        continue;
                    }

                    IList<string> fieldNames = item.Value;
                    foreach (string fieldName in fieldNames)
                    {
                        if (dt.Columns.Contains(fieldName))
                        {
                            dt.Columns.Remove(dt.Columns[fieldName]);
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 获取不需要汇总的分布字段
        /// </summary>
        private List<string> SetNoSummaryFields()
        {
            // Builds the full column names to leave out of the summary. Example: groups A and
            // DistributingTotal with NoSummaryFields [ytotal] give dtbA_ytotal and
            // dtbtotal_ytotal.
            List<string> noSummaryFields = new List<string>();

            foreach (var key in expandInfos.Keys)
            {
                // The total group's columns are named with total rather than its dictionary key,
                // so the key is mapped before the names are built.
                string item = key.Equals("DistributingTotal") ? "total" : key;
                foreach (var nsFields in NoSummaryFields)
                {
                    noSummaryFields.Add(_GetDistributingFieldName(item, nsFields));
                }
            }
            return noSummaryFields;
        }

        /// <summary>
        /// 添加需要汇总的列
        /// （子类重写此方法后需要调用基类实现）
        /// </summary>
        /// <param name="items">汇总列的集合</param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            base.AddSummaryItems(items);

            // Before any distribution exists, it reports a single column page and an Average-kind
            // expand-count item.
            if (expandInfos == null)
            {
                items.Add(STR_ColumnPageCount, 1);
                items.Add(STR_ExpandColumnCount, SummaryKind.Average);
            }
            else
            {
                int columnIndex = -1;
                foreach (KeyValuePair<string, IList<string>> item in expandInfos)
                {
                    columnIndex++;
                    // Only groups on the current column page are summed; with paging off, all
                    // groups are.
                    if (!CheckInCurrentPage(columnIndex))
                    {
                        continue;
                    }

                    List<string> noSummaryFields = SetNoSummaryFields();
                    
                    //汇总子列的值
                    foreach (string fieldName in item.Value)
                    {
                        // Columns listed through NoSummaryFields are skipped for this group; every
                        // other group column is summed.
                        if (noSummaryFields.IndexOf(fieldName) >= 0)
                        {
                            continue;
                        }

                        items.Add(fieldName);
                    }
                }
                // The page count is the group count divided by the page size, plus one, with the
                // total group counted: 11 groups at size 10 give 2 pages and 5 groups give 1. The
                // expand count is the group count, total included.
                items.Add(STR_ColumnPageCount, expandInfos.Count / columnPagerSize + 1);
                items.Add(STR_ExpandColumnCount, expandInfos.Count);
            }

        }

        private bool CheckInCurrentPage(int columnIndex)
        {
            // With paging off, every position counts as being on the page.
            if (needColumnPager == false)
            {
                return true;
            }

            if (GetColumnPageIndex(columnIndex) == columnPagerIndex)
            {
                return true;
            }

            return false;
        }

        private int GetColumnPageIndex(int columnIndex)
        {
            // Converts a zero-based group position into a one-based page number: position 12 at
            // size 10 is page 2.
            return columnIndex / columnPagerSize + 1;
        }

        /// <summary>
        /// 实现 IPagerDataColumnExpand 接口方法
        /// </summary>
        /// <param name="info">展开单元的信息</param>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            // Nothing is filled until DoBeforeJoin has produced expandInfos.
            if (expandInfos != null)
            {
                info.Name = distributingExpandColumnName;

                int columnIndex = -1;
                foreach (KeyValuePair<string, IList<string>> item in expandInfos)
                {
                    columnIndex++;
                    if (CheckInCurrentPage(columnIndex) == false)
                    {
                        continue;
                    }

                    // Adds one caption per group on the page, followed by that group's columns in
                    // show-field order, so captions and data fields stay aligned by position.
                    info.Captions.Add(_GetExpandCaption(item.Key));

                    IList<string> fieldNames = item.Value;
                    foreach (string fieldName in fieldNames)
                    {
                        info.DataFields.Add(fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// 获取分布列的标题
        /// </summary>
        /// <param name="distributingKeyValue">分布字段的值</param>
        private string _GetExpandCaption(string distributingKeyValue)
        {
            string caption = distributingKeyValue;
            // Without a base type, only the total group is renamed; other groups show their raw
            // distributing value.
            if (string.IsNullOrEmpty(DistributingBaseTypeName))
            {
                if (distributingKeyValue == "DistributingTotal")
                    caption = "合计";
                else
                    caption = distributingKeyValue;
            }
            else
            {
                // With a base type, the value is looked up as a record key in the base-info cache.
                // A miss keeps the raw value, except for the total group, which is captioned with
                // the base-info display name followed by the total word.
                IHashObject distributingInfo = DistributingInfoCache.GetRecord(distributingKeyValue);
                if (distributingInfo == null)
                {
                    if (distributingKeyValue == "DistributingTotal")
                        caption = string.Format("{0}合计", DistributingBaseInfoConfig.DisplayName);
                    else
                        caption = distributingKeyValue;
                }
                else
                {
                    // A hit shows the record's configured display field.
                    caption = distributingInfo.GetValue<string>(DistributingBaseInfoConfig.DisplayField);
                }
            }

            return caption;
        }

        /// <summary>
        /// 根据基本信息类型名获取它的基础信息缓存
        /// </summary>
        /// <param name="baseTypeName"></param>
        /// <returns></returns>
        private XWBaseInfoCache _GetBaseInfoCache(string baseTypeName)
        {
            // The config lookup checks the name first and throws when it is empty or unknown,
            // before the cache is touched.
            XWBaseInfoConfig config = _GetBaseInfoConfig(baseTypeName);
            XWProfileCache instance = XWProfileCache.Current;
            XWBaseInfoCache basicCache = null;
            basicCache = instance.GetBaseInfoCache(baseTypeName);
            // A missing cache is invalidated and requested once more; the result can still be
            // null.
            if (basicCache == null)
            {
                instance.InvalidateBaseInfoCache(baseTypeName);
                basicCache = instance.GetBaseInfoCache(baseTypeName);
            }

            return basicCache;
        }

        /// <summary>
        /// 根据类型名返回基本信息配置
        /// </summary>
        private XWBaseInfoConfig _GetBaseInfoConfig(string baseTypeName)
        {
            // An empty name and a name that XWSettings cannot find both throw
            // InvalidOperationException.
            if (string.IsNullOrEmpty(baseTypeName))
            {
                throw new InvalidOperationException("基本信息的类型名不能为空。");
            }

            XWBaseInfoConfig config = XWSettings.FindBaseInfo(baseTypeName);

            if (config != null)
            {
                return config;
            }
            else
            {
                throw new InvalidOperationException(string.Format("为{0}的基本信息没有找到。", baseTypeName));
            }

        }

        /// <summary>
        /// 获取数据分布表
        /// </summary>
        /// <param name="dtSource">要进行转换的表</param>
        /// <param name="keyField">分组的关键列</param>
        /// <param name="distributingField">分布的关键列</param>
        /// <param name="showFields">分布的显示列，包括total在内，总列数为这个的（1+总产生的新列数）倍</param>
        /// <param name="expandInfos">扩展列信息</param>
        public static DataTable GetDistributingTable(DataTable dtSource, string keyField, string distributingField,
            IList<string> showFields, out IDictionary<string, IList<string>> expandInfos)
        {
            // Delegates with ignoreNull set, so rows whose distributing value is null or DBNull
            // add no columns and no values.
            expandInfos = new Dictionary<string, IList<string>>();
            DataTable dt = GetDistributingTable(dtSource, keyField, distributingField, showFields, true, out expandInfos);
            return dt;
        }

        /// <summary>
        /// 获取数据分布表
        /// </summary>
        /// <param name="dtSource">要进行转换的表</param>
        /// <param name="keyField">分组的关键列</param>
        /// <param name="distributingField">分布的关键列</param>
        /// <param name="showFields">分布的显示列</param>
        /// <param name="ignoreNull">是否过滤掉distributingField为空的数据</param>
        /// <param name="expandInfos">扩展列信息</param>
        public static DataTable GetDistributingTable(DataTable dtSource, string keyField, string distributingField,
            IList<string> showFields, bool ignoreNull, out IDictionary<string, IList<string>> expandInfos)
        {
            expandInfos = new Dictionary<string, IList<string>>();
            // A null source yields an empty table and an empty expandInfos, with no total group.
            if (dtSource == null)
            {
                return new DataTable();
            }

            // The steps run in order. Parameter and column checks come first and may throw. The
            // rows are then sorted by key and distributing field so that rows of one key sit next
            // to each other. Finally the other fields are listed and an empty table holding the
            // key and those fields is created.
            _CheckDistributingParameters(dtSource, keyField, distributingField, showFields);

            //检查列数是否符合
            _CheckTableColumn(dtSource, keyField, distributingField, showFields);

            //预处理,预先排序
            dtSource = GetPretreatmentTable(dtSource, keyField, distributingField);

            //得到新增数据源列
            IList<string> otherFields = GetOtherFields(dtSource, keyField, distributingField, showFields);

            //初始化分布表
            DataTable dtDistributing = _InitDistributingTable(dtSource, keyField, otherFields);

            // Holds distributing values in the order first seen, which fixes the order of the
            // column groups and of expandInfos. Example: a first run with B and a second with A
            // and B give [B, A].
            IList<string> distributingKeyList = new List<string>();

            //遍历所有数据
            int fromIndex;
            int toIndex;
            int i = 0;

            // Each pass handles one run of rows sharing the key: the run's new values add column
            // groups, then one row is filled and added. Example: sorted keys 1,1,2,2,2,3 give runs
            // 0-1, 2-4 and 5, so three rows; an empty source adds none.
            while (GetFieldIndex(dtSource, keyField, i, out fromIndex, out toIndex))
            {
                _CheckDistributingColumn(dtSource, fromIndex, toIndex, dtDistributing, distributingField,
                    showFields, ignoreNull, ref distributingKeyList);

                DataRow drNewData = GetDistributingNewRow(dtSource, fromIndex, toIndex, dtDistributing,
                    keyField, distributingField, showFields, otherFields, ignoreNull);

                dtDistributing.Rows.Add(drNewData);

                // Continues from the row after the run; GetFieldIndex returns false once i passes
                // the last row.
                i = toIndex + 1;
            }

            //总计列放在最后列
            _AddDistributingTotalColumn(dtSource, dtDistributing, distributingKeyList, showFields);

            //添加扩展列信息
            expandInfos = _GetExpandInfo(distributingKeyList, showFields);
            // The total columns were added after all rows and value groups, so they sum every
            // group, and expandInfos lists the total group last; with no rows only the total group
            // exists.
            return dtDistributing;
        }

        /// <summary>
        /// 获取数据分布表
        /// </summary>
        /// <param name="dtSource">预分布处理的表</param>
        /// <param name="fromIndex">表中起始索引</param>
        /// <param name="toIndex">表中结束索引</param>
        /// <param name="dtDistributing">设置好列的源表</param>
        /// <param name="keyField">分组的关键列</param>
        /// <param name="distributingField">分布的关键列</param>
        /// <param name="showFields">显示的属性列，包括total在内，总列数为这个的（1+总产生的新列数）倍</param>
        /// <param name="otherFields">表中要保留的其余列名字</param>
        /// <param name="ignoreNull">是否过滤掉distributingField为空的数据</param>
        private static DataRow GetDistributingNewRow(DataTable dtSource, int fromIndex, int toIndex, DataTable dtDistributing,
            string keyField, string distributingField, IList<string> showFields, IList<string> otherFields, bool ignoreNull)
        {
            // The key and other fields are copied from the run's first row only; differing values
            // in later rows of the run are not kept.
            DataRow drNewData = dtDistributing.NewRow();

            //分布后的列的强制性列名            
            drNewData = _GetNewDistributingRow(dtSource, dtDistributing, fromIndex, keyField, otherFields);

            //开始循环收集数据
            int i = fromIndex;
            while (i <= toIndex)
            {
                DataRow dr = dtSource.Rows[i];
                object distributingKeyDBNullValue = dr[distributingField];

                // With ignoreNull set, a null distributing value skips the row entirely.
                if (IsNullCell(distributingKeyDBNullValue) && ignoreNull)
                {
                    i++;
                    continue;
                }

                string distributingKeyValue = distributingKeyDBNullValue.ToString();
                // Writes this row's show fields into its value's group. If two rows in a run share
                // a distributing value, the later one in sorted order overwrites the earlier; the
                // values are not added together.
                _GetDistributingShowFieldsValue(dr, drNewData, i, distributingKeyValue, showFields);

                i++;
            }
            return drNewData;
        }

        /// <summary>
        ///  检查获取分布添加新的列
        /// </summary>
        /// <param name="dtSource">分布处理前的列</param>
        /// <param name="fromIndex">表中起始索引</param>
        /// <param name="toIndex">表中结束索引</param>
        /// <param name="dtDistributing">要获取的分布表</param>
        /// <param name="distributingField">分布的关键列</param>
        /// <param name="showFields">显示的属性列，包括total在内，总列数为这个的（1+总产生的新列数）倍</param>
        /// <param name="distributingKeyList">转换的关键列</param>
        /// <param name="ignoreNull">是否过滤掉distributingField为空的数据</param>
        private static void _CheckDistributingColumn(DataTable dtSource, int fromIndex, int toIndex, DataTable dtDistributing,
            string distributingField, IList<string> showFields, bool ignoreNull, ref IList<string> distributingKeyList)
        {
            // Must run for a run before GetDistributingNewRow does, because writing to a group
            // column that does not exist yet throws.
            int i = fromIndex;
            while (i <= toIndex)
            {
                DataRow dr = dtSource.Rows[i];
                object distributingKeyDBNullValue = dr[distributingField];

                // Skips the same rows as GetDistributingNewRow, so every value written later has
                // its columns.
                if (IsNullCell(distributingKeyDBNullValue) && ignoreNull)
                {
                    i++;
                    continue;
                }

                string distributingKeyValue = distributingKeyDBNullValue.ToString();
                _CheckDistributingColumn(dtSource, dtDistributing, ref distributingKeyList,
                     distributingKeyValue, showFields);

                i++;
            }
        }

        /// <summary>
        /// 按关键列和分布列预先排序
        /// </summary>
        private static DataTable GetPretreatmentTable(DataTable dtSource, string keyField, string distributingField)
        {
            // Setting Sort also leaves this order on the caller's DefaultView. ToTable returns a
            // new sorted copy, which GetFieldIndex needs because it only joins adjacent rows with
            // equal keys.
            DataView view = dtSource.DefaultView;
            view.Sort = string.Format("{0},{1}", keyField, distributingField);
            return view.ToTable();
        }

        /// <summary>
        /// 判断单元格是否为空
        /// </summary>
        private static bool IsNullCell(object o)
        {
            // Both a missing object and DBNull count as empty.
            return o == null || o == (object)DBNull.Value;
        }

        /// <summary>
        /// 获取扩展列信息（包括合计列）
        /// </summary>
        /// <param name="distributingKeyList">分布字段的值</param>
        /// <param name="showFields">分布的显示列</param>
        private static IDictionary<string, IList<string>> _GetExpandInfo(IList<string> distributingKeyList, IList<string> showFields)
        {
            // Makes one entry per distributing value in first-seen order, each listing that
            // group's column names in show-field order. The total group is added last under the
            // key DistributingTotal, with its columns named using total.
            IDictionary<string, IList<string>> expandInfos = new Dictionary<string, IList<string>>();

            foreach (string distributingKeyValue in distributingKeyList)
            {
                IList<string> fieldNames = new List<string>();
                foreach (string fieldName in showFields)
                {
                    fieldNames.Add(_GetDistributingFieldName(distributingKeyValue, fieldName));
                }
                expandInfos.Add(distributingKeyValue, fieldNames);
            }

            //合计列
            IList<string> totalFieldNames = new List<string>();
            foreach (string fieldName in showFields)
            {
                totalFieldNames.Add(_GetDistributingFieldName("total", fieldName));
            }
            expandInfos.Add("DistributingTotal", totalFieldNames);
            return expandInfos;
        }

        /// <summary>
        /// 添加合计列
        /// </summary>
        /// <param name="dtSource">源表</param>
        /// <param name="dtDistributing">分布表</param>
        /// <param name="distributingKeyList">分布字段的值</param>
        /// <param name="showFields">分布的显示列</param>
        private static void _AddDistributingTotalColumn(DataTable dtSource, DataTable dtDistributing,
            IList<string> distributingKeyList, IList<string> showFields)
        {
            foreach (string fieldName in showFields)
            {
                DataColumn sourceColumn = dtSource.Columns[fieldName];
                DataColumn totalColumn = dtDistributing.Columns.Add(_GetDistributingFieldName("total", fieldName), sourceColumn.DataType);
                // Each total column takes its source column's type and an expression that adds
                // every group's column, counting null as zero. Example: values A and B with field
                // atotal give 0+ISNULL([dtbA_atotal],0)+ISNULL([dtbB_atotal],0); with no values
                // the expression is just 0.
                string expression = "0";
                foreach (string distributingKeyValue in distributingKeyList)
                {
                    expression += string.Format("+ISNULL([{0}],0)", _GetDistributingFieldName(distributingKeyValue, fieldName));
                }
                // As a DataColumn expression, the total is computed by the DataTable itself,
                // including for rows added before the column.
                totalColumn.Expression = expression;
            }
        }

        /// <summary>
        /// 将源行的显示列的值写入分布行
        /// </summary>
        private static void _GetDistributingShowFieldsValue(DataRow drSource, DataRow drDistributing, int i,
            string distributingKeyValue, IList<string> showFields)
        {
            foreach (string fieldName in showFields)
            {
                // Target columns must already exist; _CheckDistributingColumn creates them for
                // each value in the run.
                drDistributing[_GetDistributingFieldName(distributingKeyValue, fieldName)] = drSource[fieldName];
            }
        }

        /// <summary>
        /// 新建分布行并填入关键列和其余列的值
        /// </summary>
        private static DataRow _GetNewDistributingRow(DataTable dtSource, DataTable dtDistributing, int i,
            string keyField, IList<string> otherFields)
        {
            DataRow drNew = dtDistributing.NewRow();
            // Index i is the first row of the run, so the key and other fields come from that row.
            drNew[keyField] = dtSource.Rows[i][keyField];
            foreach (string fieldName in otherFields)
            {
                drNew[fieldName] = dtSource.Rows[i][fieldName];
            }
            return drNew;
        }

        /// <summary>
        /// 根据需要添加源表中的列
        /// </summary>
        /// <param name="dtSource">源表</param>
        /// <param name="dtDistributing">转换的新表</param>
        /// <param name="distributingKeyList">已添加的分布字段的值</param>
        /// <param name="distributingKeyValue">分布字段的值</param>
        /// <param name="showFields">分布的显示列</param>
        private static void _CheckDistributingColumn(DataTable dtSource, DataTable dtDistributing,
            ref IList<string> distributingKeyList, string distributingKeyValue, IList<string> showFields)
        {
            // A value's group columns are added only the first time it appears, typed like the
            // source show fields, and the value is appended to the list; later runs reuse those
            // columns.
            if (!distributingKeyList.Contains(distributingKeyValue))
            {
                foreach (string columnName in showFields)
                {
                    DataColumn column = dtSource.Columns[columnName];
                    dtDistributing.Columns.Add(_GetDistributingFieldName(distributingKeyValue, columnName), column.DataType);
                }
                distributingKeyList.Add(distributingKeyValue);
            }
        }

        /// <summary>
        /// 获得分布字段名称
        /// </summary>
        protected static string _GetDistributingFieldName(string distributingKeyValue, string fieldName)
        {
            // Example: value 7 and field atotal give dtb7_atotal; the total group uses total in
            // place of a value.
            return string.Format("dtb{0}_{1}", distributingKeyValue, fieldName);
        }

        /// <summary>
        /// 初始化分布表
        /// </summary>
        /// <param name="dtSource">分布处理前的视图</param>
        /// <param name="keyField">分布的关键列</param>
        /// <param name="otherFields">分布中的新列集合</param>
        private static DataTable _InitDistributingTable(DataTable dtSource, string keyField, IList<string> otherFields)
        {
            //新建分布表
            DataTable dtDistributing = new DataTable();

            //分布种强制关键字赋列名
            DataColumn column = dtSource.Columns[keyField];
            // The key column comes first, followed by the other fields in source order; the
            // otherFieldsCount formula subtracts one for the key.
            dtDistributing.Columns.Add(column.ColumnName, column.DataType);

            //分布的其余列名
            foreach (string columnName in otherFields)
            {
                column = dtSource.Columns[columnName];
                dtDistributing.Columns.Add(column.ColumnName, column.DataType);
            }
            return dtDistributing;
        }

        /// <summary>
        /// 检查执行中的参数
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="keyField"></param>
        /// <param name="distributingField"></param>
        /// <param name="showFields"></param>
        private static void _CheckDistributingParameters(DataTable dtSource, string keyField, string distributingField,
            IList<string> showFields)
        {
            // Empty key or distributing names and a null or empty show list are all rejected
            // before any table work starts.
            if (string.IsNullOrEmpty(keyField))
            {
                throw new InvalidOperationException("分布表的关键字段不能为空。");
            }
            if (string.IsNullOrEmpty(distributingField))
            {
                throw new InvalidOperationException("分布表的转分布字段不能为空。");
            }
            if (showFields == null)
            {
                throw new InvalidOperationException("分布的显示字段不能为NULL");
            }
            if (showFields.Count == 0)
            {
                throw new InvalidOperationException("分布表的转分布后显示字段至少需要包含一个。");
            }
        }

        /// <summary>
        /// 检查转分布后的列集合是否存在
        /// </summary>
        /// <param name="dtSource">分布视图</param>
        /// <param name="keyField">分布的关键字段</param>
        /// <param name="distributingField">分布的关键字段值</param>
        /// <param name="showFields">分布的显示列</param>
        private static void _CheckTableColumn(DataTable dtSource, string keyField, string distributingField, IList<string> showFields)
        {
            IList<string> fieldNameList = new List<string>();
            fieldNameList.Add(keyField);
            fieldNameList.Add(distributingField);

            foreach (string fieldName in showFields)
            {
                fieldNameList.Add(fieldName);
            }

            foreach (string fieldName in fieldNameList)
            {
                // The first required name missing from the source is named in the exception.
                if (!dtSource.Columns.Contains(fieldName))
                {
                    throw new InvalidOperationException(string.Format("数据源表格中不存在“{0}”列，请确认。", fieldName));
                }
            }
        }

        /// <summary>
        /// 获得新增的列
        /// </summary>
        /// <param name="dtSource">分布处理前的列</param>
        /// <param name="keyField">分布的关键列</param>
        /// <param name="distributingField">分布的关键</param>
        /// <param name="showFields">分布的显示列</param>
        private static IList<string> GetOtherFields(DataTable dtSource, string keyField, string distributingField,
            IList<string> showFields)
        {
            // Other fields are every source column except the key, distributing and show fields,
            // kept in source order; each run fills them from its first row.
            IList<string> incomeFields = new List<string>();
            incomeFields.Add(keyField);
            incomeFields.Add(distributingField);
            foreach (string fieldName in showFields)
            {
                incomeFields.Add(fieldName);
            }

            IList<string> otherFields = new List<string>();
            foreach (DataColumn column in dtSource.Columns)
            {
                if (incomeFields.Contains(column.ColumnName) == false)
                {
                    otherFields.Add(column.ColumnName);
                }
            }

            return otherFields;
        }

        /// <summary>
        /// 获取在数据表中相邻数据的起始
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="fieldName">比较的字段名</param>
        /// <param name="nowIndex">起始位置</param>
        /// <param name="fromIndex">相同数据的起始索引</param>
        /// <param name="toIndex">相同数据的结束索引</param>
        private static bool GetFieldIndex(DataTable dt, string fieldName, int nowIndex, out int fromIndex, out int toIndex)
        {
            // Finds the run of consecutive rows whose key text equals that of row nowIndex.
            // Example: keys 1,1,2,2,2,3 with nowIndex 2 give fromIndex 2 and toIndex 4.
            fromIndex = nowIndex;
            toIndex = nowIndex;

            // A start outside the rows returns false, which ends the loop in GetDistributingTable.
            if (!CheckDataTableBoundary(dt, nowIndex))
            {
                return false;
            }

            DataRow dr = dt.Rows[nowIndex];

            // Walks back while rows match; in the main loop nowIndex always starts a run, so this
            // stops at once or reaches the first row.
            fromIndex--;
            while (fromIndex > 0)
            {
                if (!CheckFieldSame(dr, dt.Rows[fromIndex], fieldName))
                {
                    break;
                }
                fromIndex--;
            }
            fromIndex++;

            // Walks forward to the first differing row or the end, then steps back one, so toIndex
            // is the last row of the run.
            toIndex++;
            while (toIndex < dt.Rows.Count)
            {
                if (!CheckFieldSame(dr, dt.Rows[toIndex], fieldName))
                {
                    break;
                }
                toIndex++;
            }
            toIndex--;

            return true;
        }

        /// <summary>
        /// 校验数据表的边界
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static bool CheckDataTableBoundary(DataTable dt, int index)
        {
            if (index < 0)
            {
                return false;
            }
            else if (index >= dt.Rows.Count)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 比较两行中指定字段的值是否相同
        /// </summary>
        private static bool CheckFieldSame(DataRow drA, DataRow drB, string fieldName)
        {
            // Values are compared by their ToString text, so cells of different types with the
            // same text count as equal.
            string fieldValueA = drA[fieldName].ToString();
            string fieldValueB = drB[fieldName].ToString();

            if (fieldValueA.Equals(fieldValueB))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 转化集合元素为小写
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static IList<string> ChangeListToLower(IList<string> list)
        {
            // Lowercases each name and throws on a name that repeats after lowering, such as Qty
            // and qty.
            IList<string> keyFieldList = new List<string>();
            foreach (var str in list)
            {
                string addString = str.ToLower();
                if (keyFieldList.Contains(addString))
                {
                    throw new InvalidOperationException("已经包含名为“" + addString + "”的字段，不能重复添加。");
                }
                keyFieldList.Add(addString);
            }
            return keyFieldList;
        }

        #region 字段
        /// <summary>
        /// 按分布字段值得到的扩展列的最大数量
        /// </summary>
        private const string STR_ExpandColumnCount = "_expandcolumncount";

        /// <summary>
        /// 分布列的分页数
        /// </summary>
        private const string STR_ColumnPageCount = "_columnpagecount";
        
        /// <summary>
        /// 数据分布表的关键字
        /// </summary>
        private string keyField;

        /// <summary>
        /// 数据分布表要将这个字段的值，作为新表的列头
        /// </summary>
        private string distributingField;

        /// <summary>
        /// 数据分布表后只显示下列指定的字段
        /// </summary>
        [NeedSerialized]
        private IList<string> showFields;

        /// <summary>
        /// 隐藏的字段
        /// </summary>
        [NeedSerialized]
        private IList<string> hiddenFields;

        /// <summary>
        /// 分布字段的列名以列的关键字为序
        /// </summary>
        [NeedSerialized]
        private IDictionary<string, IList<string>> expandInfos;
        
        /// <summary>
        /// 不需要统计的字段
        /// </summary>
        [NeedSerialized]
        private IList<string> noSummaryFields;
        
        /// <summary>
        /// 分布列的名字
        /// </summary>
        private string distributingExpandColumnName = string.Empty;

        /// <summary>
        /// DistributingField子表字段关联的基础信息名（可以为空）（设置次属性后，分布类会按基础信息显示名称分布展开）
        /// </summary>
        private string distributingBaseTypeName;

        /// <summary>
        /// 分布字段的基础信息配置
        /// </summary>
        [NonSerialized()]
        private XWBaseInfoConfig distributingBaseInfoConfig;

        /// <summary>
        /// 分布字段的基础信息缓存
        /// </summary>
        [NonSerialized()]
        private XWBaseInfoCache distributingInfoCache;
        
        /// <summary>
        /// 是否需要分页
        /// </summary>
        private bool needColumnPager = false;

        /// <summary>
        ///分页尺寸
        /// </summary>
        private int columnPagerSize = 5;

        /// <summary>
        /// 页码
        /// </summary>
        private int columnPagerIndex = 1;

        /// <summary>
        /// 其余字段的列数
        /// </summary>
        private int otherFieldsCount = 0;

        #endregion


    }
}
