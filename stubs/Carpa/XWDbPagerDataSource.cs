// 替身：Carpa 框架的分页数据源 XWDbPagerDataSource 与数据处理器 XWDbPagerDataProcessor（Carpa.XiWa.Script）。
// 框架的做法：以数据源的连接串建 DbHelper，DoQuery 取全部行，交给页面所指的数据处理器，取出一页，并按合计项求和。
using System;
using System.Data;
using Carpa.Web.Script;

namespace Carpa.XiWa.Script
{
    [Serializable]
    public abstract class XWDbPagerDataSource
    {
        protected IHashObject queryParams;
        private readonly string connectionString;

        protected XWDbPagerDataSource(string connectionString)
        {
            this.connectionString = connectionString;
        }

        protected abstract DataTable DoQuery(DbHelper dbHelper);

        public virtual void AddSummaryItems(SummaryItemCollection items)
        {
        }

        /// <summary>框架读取一页：返回 rows（该页的行）、rowCount（总行数）与 summary（合计）</summary>
        public IHashObject LoadPage(int pageIndex, int pageSize, XWDbPagerDataProcessor processor)
        {
            using (DbHelper dbHelper = new DbHelper(connectionString))
            {
                DataTable table = DoQuery(dbHelper) ?? new DataTable();
                if (processor != null) processor.DoAfterJoin(dbHelper, table);
                DataTable page = table.Clone();
                for (int i = pageIndex * pageSize; i < table.Rows.Count && i < (pageIndex + 1) * pageSize; i++)
                    page.ImportRow(table.Rows[i]);
                SummaryItemCollection items = new SummaryItemCollection();
                AddSummaryItems(items);
                HashObject summary = new HashObject();
                foreach (string item in items)
                {
                    decimal total = 0;
                    if (table.Columns.Contains(item))
                        foreach (DataRow row in table.Rows)
                            if (!(row[item] is DBNull)) total += Convert.ToDecimal(row[item]);
                    summary[item] = total;
                }
                HashObject result = new HashObject();
                result["rows"] = page;
                result["rowCount"] = table.Rows.Count;
                result["summary"] = summary;
                return result;
            }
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
