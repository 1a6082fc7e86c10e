// 替身：Carpa 框架的分页数据源 DbPagerDataSource 与列扩展 IPagerDataColumnExpand/ColumnExpandInfo（Carpa.Web.Script），
// SQL 分页的 SqlPagerDataSource<T> 与 SqlPagerParams，以及 XiWa 的 XWDbPagerDataSource、XWDbPagerDataSource<T>（查询参数为类型 T）
// 与数据处理器 XWDbPagerDataProcessor（Carpa.XiWa.Script）。
// 框架的做法：以数据源的连接串建 DbHelper，DoQuery 取全部行，DoAfterJoin 与页面所指的数据处理器整理行，
// 数据源能扩展列时取其扩展列，取出一页，并按合计项求和。
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace Carpa.Web.Script
{
    [Serializable]
    public abstract class DbPagerDataSource
    {
        protected IHashObject queryParams = new HashObject();
        internal readonly string connectionString;

        protected DbPagerDataSource(string connectionString)
        {
            this.connectionString = connectionString;
            FieldNameIgnoreCase = true;
        }

        /// <summary>DoQuery 取得的全部行</summary>
        public DataTable QueryData { get; internal set; }

        /// <summary>框架缓存的查询结果，即 QueryData</summary>
        public DataTable QueryCache
        {
            get { return QueryData; }
        }

        /// <summary>QueryData 的列数</summary>
        public int TableColumnCount
        {
            get { return QueryData == null ? 0 : QueryData.Columns.Count; }
        }

        /// <summary>是否为导出、打印报表而取全部行（而非页面上的一页）</summary>
        public bool IsReporting { get; set; }

        /// <summary>列名是否不区分大小写</summary>
        public bool FieldNameIgnoreCase { get; set; }

        protected abstract DataTable DoQuery(DbHelper dbHelper);

        /// <summary>取得行之后调用，可补充或改写行</summary>
        protected virtual void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }

        public virtual void AddSummaryItems(SummaryItemCollection items)
        {
        }

        /// <summary>框架读取一页：返回 rows（该页的行）、rowCount（总行数）、summary（合计），能扩展列时还有 columnExpand</summary>
        public IHashObject LoadPage(int pageIndex, int pageSize, XWDbPagerDataProcessor processor)
        {
            using (DbHelper dbHelper = new DbHelper(connectionString))
            {
                HashObject result = new HashObject();
                int rowCount;
                IHashObject summary;
                result["rows"] = LoadRows(dbHelper, IsReporting ? 0 : pageIndex * pageSize, IsReporting ? int.MaxValue : pageSize, processor, out rowCount, out summary);
                result["rowCount"] = rowCount;
                result["summary"] = summary;
                IPagerDataColumnExpand expand = this as IPagerDataColumnExpand;
                if (expand != null)
                {
                    ColumnExpandInfo info = new ColumnExpandInfo();
                    expand.ExpandColumn(info);
                    result["columnExpand"] = info;
                }
                return result;
            }
        }

        /// <summary>数据源在当前会话中的标识</summary>
        public string PagerId
        {
            get { return GetType().FullName; }
        }

        [NonSerialized]
        private DataOrder[] orders = new DataOrder[0];

        /// <summary>框架把页面所选的排序交给数据源；不自行排序（非 IPagerDataSort）的数据源由框架按它排好全部行</summary>
        public virtual void SetOrders(DataOrder[] orders)
        {
            this.orders = orders ?? new DataOrder[0];
        }

        /// <summary>框架把页面的查询参数交给数据源</summary>
        public virtual void SetQueryParams(IHashObject queryParams)
        {
            foreach (KeyValuePair<string, object> item in queryParams)
                this.queryParams[item.Key] = item.Value;
        }

        /// <summary>页面送来的状态命令（如展开树、排序）；默认不处理</summary>
        public virtual void SetState(object state)
        {
        }

        /// <summary>使数据源的缓存失效；默认没有缓存</summary>
        public virtual void InvalidateCache()
        {
        }

        /// <summary>框架取出页面的查询参数</summary>
        public virtual object GetQueryParams()
        {
            return queryParams;
        }

        /// <summary>取得行之后、整理之前调用，返回交给整理的行</summary>
        protected virtual DataTable DoBeforeJoin(DbHelper dbHelper, DataTable table)
        {
            return table;
        }

        /// <summary>查询得到、整理好的全部行</summary>
        protected virtual DataTable GetQueryData()
        {
            DataTable table = DoQuery(currentDbHelper) ?? new DataTable();
            table.CaseSensitive = !FieldNameIgnoreCase;
            table = DoBeforeJoin(currentDbHelper, table) ?? table;
            QueryData = table;
            DoAfterJoin(currentDbHelper, table);
            return table;
        }

        [NonSerialized]
        private DbHelper currentDbHelper;

        [NonSerialized]
        private int itemCount;

        /// <summary>总行数：取到的全部行数</summary>
        public virtual int GetItemCount()
        {
            return itemCount;
        }

        /// <summary>取全部行，整理后取出从 first 起的 count 行，并对全部行求合计</summary>
        internal virtual DataTable LoadRows(DbHelper dbHelper, int first, int count, XWDbPagerDataProcessor processor, out int rowCount, out IHashObject summary)
        {
            currentDbHelper = dbHelper;
            DataTable table = GetQueryData();
            if (QueryData == null) QueryData = table;
            if (processor != null) processor.DoAfterJoin(dbHelper, table);
            IPagerDataAfterLoad afterLoad = this as IPagerDataAfterLoad;
            if (afterLoad != null) table = afterLoad.AfterLoad(dbHelper, table);
            if (orders.Length > 0 && !(this is IPagerDataSort))
            {
                table.DefaultView.Sort = string.Join(",", Array.ConvertAll(orders, o => "[" + o.DataField + "]" + (o.Ascending ? "" : " DESC")));
                table = table.DefaultView.ToTable();
            }
            DataTable page = table.Clone();
            for (int i = first; i < table.Rows.Count && i - first < count; i++)
                page.ImportRow(table.Rows[i]);
            itemCount = table.Rows.Count;
            rowCount = GetItemCount();
            summary = Summarize(table);
            return page;
        }

        /// <summary>按合计项对各行求和；给定了值的合计项取其值</summary>
        internal IHashObject Summarize(DataTable table)
        {
            SummaryItemCollection items = new SummaryItemCollection();
            AddSummaryItems(items);
            HashObject summary = new HashObject();
            foreach (SummaryItem item in items)
            {
                object value = item.Value;
                if (value == null)
                {
                    decimal total = 0;
                    int count = 0;
                    if (table.Columns.Contains(item.Name))
                        foreach (DataRow row in table.Rows)
                            if (!(row[item.Name] is DBNull)) { total += Convert.ToDecimal(row[item.Name]); count++; }
                    value = item.Kind == SummaryKind.Average ? (count == 0 ? 0 : total / count) : total;
                }
                summary[item.DisplayColumn ?? item.Name] = value;
            }
            return summary;
        }
    }
}

namespace Carpa.XiWa.Script
{
    /// <summary>XiWa 分页数据源的基类</summary>
    [Serializable]
    public abstract class XWDbPagerDataSourceBase : DbPagerDataSource
    {
        protected XWDbPagerDataSourceBase(string connectionString) : base(connectionString)
        {
        }
    }

    [Serializable]
    public abstract class XWDbPagerDataSource : XWDbPagerDataSourceBase
    {
        protected XWDbPagerDataSource(string connectionString) : base(connectionString)
        {
        }

        /// <summary>删除会话过期的数据：框架把分页数据按会话存放，这里的数据只随数据源存在，没有过期的要删</summary>
        protected void RemoveOldSession()
        {
        }
    }

    /// <summary>
    /// 由存储过程分页的数据源：DoQuery 只取从 first 起的 count 行，DoSum 给出总行数与合计
    /// </summary>
    [Serializable]
    public abstract class XWSpPagerDataSource : DbPagerDataSource
    {
        protected XWSpPagerDataSource(string connectionString) : base(connectionString)
        {
        }

        protected abstract DataTable DoQuery(DbHelper dbHelper, int first, int count);

        [NonSerialized]
        private IHashObject sumData;

        /// <summary>本次查询的合计（DoSum 之果）；尚未求过时现求</summary>
        protected IHashObject GetSumData()
        {
            if (sumData != null) return sumData;
            using (DbHelper dbHelper = new DbHelper(connectionString))
            {
                int itemCount;
                return sumData = DoSum(dbHelper, out itemCount) ?? new HashObject();
            }
        }

        /// <summary>总行数与合计；默认总行数即取到的行数，合计为空</summary>
        protected virtual IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            itemCount = -1;
            return new HashObject();
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return DoQuery(dbHelper, 0, int.MaxValue);
        }

        internal override DataTable LoadRows(DbHelper dbHelper, int first, int count, XWDbPagerDataProcessor processor, out int rowCount, out IHashObject summary)
        {
            DataTable page = DoQuery(dbHelper, first, count) ?? new DataTable();
            page.CaseSensitive = !FieldNameIgnoreCase;
            QueryData = page;
            DoAfterJoin(dbHelper, page);
            if (processor != null) processor.DoAfterJoin(dbHelper, page);
            int itemCount;
            summary = DoSum(dbHelper, out itemCount) ?? new HashObject();
            sumData = summary;
            rowCount = itemCount < 0 ? page.Rows.Count : itemCount;
            foreach (KeyValuePair<string, object> item in Summarize(page))
                summary.CheckSetValue(item.Key, item.Value);
            return page;
        }
    }

    /// <summary>分页数据源的类型化查询参数的基类</summary>
    [Serializable]
    public abstract class XWDbPagerQueryParams
    {
    }

    /// <summary>查询参数为类型 T 的分页数据源：框架先建一个空的 T</summary>
    [Serializable]
    public abstract class XWDbPagerDataSource<T> : DbPagerDataSource where T : new()
    {
        protected new T queryParams = new T();

        protected XWDbPagerDataSource(string connectionString) : base(connectionString)
        {
        }
    }

    [Serializable]
    public abstract class XWDbPagerDataProcessor
    {
        /// <summary>数据源取得行之后调用，可补充或改写行</summary>
        protected internal virtual void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}

namespace Carpa.Web.Script
{
    /// <summary>数据源取得行之后再整理，返回交给页面的行</summary>
    public interface IPagerDataAfterLoad
    {
        DataTable AfterLoad(DbHelper dbHelper, DataTable table);
    }

    /// <summary>数据源自己处理页面送来的状态命令</summary>
    public interface IPagerDataState
    {
        void SetState(object state);
    }

    /// <summary>数据源自己排序</summary>
    public interface IPagerDataSort
    {
    }

    /// <summary>页面所选的一个排序列</summary>
    [Serializable]
    public class DataOrder
    {
        public string DataField { get; set; }
        public bool Ascending { get; set; }
    }

    /// <summary>数据源自己求合计</summary>
    public interface IPagerDataInternalSummary
    {
    }

    /// <summary>数据源能一次给出全部行</summary>
    public interface IPagerDataSourceSupportsShowAll
    {
    }

    /// <summary>按查询结果扩展出的列（如每个仓库一组列）</summary>
    public interface IPagerDataColumnExpand
    {
        void ExpandColumn(ColumnExpandInfo info);
    }

    public class ColumnExpandInfo
    {
        public ColumnExpandInfo()
        {
            Captions = new List<string>();
            DataFields = new List<string>();
            ReportFields = new List<string>();
        }

        /// <summary>扩展列组的名称</summary>
        public string Name { get; set; }

        /// <summary>每组的标题</summary>
        public List<string> Captions { get; private set; }

        /// <summary>扩展出的数据列</summary>
        public List<string> DataFields { get; private set; }

        /// <summary>报表上的列名</summary>
        public List<string> ReportFields { get; private set; }
    }

    /// <summary>以 SQL 分页的数据源：DoPrepare 给出查询的 SELECT 子句、排序子句与主键，框架执行它取得各行</summary>
    [Serializable]
    public abstract class SqlPagerDataSource<T> : DbPagerDataSource where T : new()
    {
        protected new T queryParams = new T();

        protected SqlPagerDataSource(string connectionString) : base(connectionString)
        {
        }

        protected abstract void DoPrepare(DbHelper dbHelper, SqlPagerParams pagerParams);

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SqlPagerParams pagerParams = new SqlPagerParams();
            DoPrepare(dbHelper, pagerParams);
            return dbHelper.ExecuteSQL(pagerParams.SelectClause + pagerParams.OrderClause);
        }
    }

    /// <summary>SQL 分页的查询：SELECT 子句（含 FROM、WHERE）、排序子句与主键列</summary>
    public class SqlPagerParams
    {
        public string SelectClause;
        public string OrderClause;
        public string PrimaryField;
    }
}
