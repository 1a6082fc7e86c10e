// 替身：Carpa 框架 XiWa 的查询页面服务 XWDbQueryPageService（Carpa.XiWa.Script）：页面服务在 Initialize 中给出
// 存储过程名、查询参数、合计列与数据处理器，框架据此建出页面表格的分页数据源（以 PagerDataSourceName 为名）。
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace Carpa.XiWa.Script
{
    public abstract class XWDbQueryPageService : PageService
    {
        private readonly IHashObject queryParams = new HashObject();

        /// <summary>页面表格的数据源名</summary>
        public string PagerDataSourceName { get; set; }

        /// <summary>取数的存储过程</summary>
        public string ProcedureName { get; set; }

        /// <summary>要合计的列，以逗号分隔</summary>
        public string SummaryFields { get; set; }

        /// <summary>存储过程的参数</summary>
        public IHashObject QueryParams
        {
            get { return queryParams; }
        }

        /// <summary>取数之后整理行的数据处理器</summary>
        public XWDbPagerDataProcessor PagerDataProcessor { get; set; }

        /// <summary>框架按 Initialize 给出的设置建分页数据源</summary>
        public DbPagerDataSource CreatePagerDataSource(string connectionString)
        {
            return new ProcedurePagerDataSource(connectionString, this);
        }

        [Serializable]
        private class ProcedurePagerDataSource : DbPagerDataSource
        {
            private readonly string procedureName;
            private readonly string[] summaryFields;

            public ProcedurePagerDataSource(string connectionString, XWDbQueryPageService service) : base(connectionString)
            {
                queryParams = service.QueryParams;
                procedureName = service.ProcedureName;
                summaryFields = (service.SummaryFields ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }

            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                return dbHelper.ExecuteProcedure(procedureName, queryParams);
            }

            public override void AddSummaryItems(SummaryItemCollection items)
            {
                foreach (string field in summaryFields) items.Add(field.Trim());
            }
        }
    }
}
