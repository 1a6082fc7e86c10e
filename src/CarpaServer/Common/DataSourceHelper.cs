using System.Data;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 数据源的查询助手：以其存储过程取数，参数取自页面的查询参数（不给操作员时为当前操作员）
    /// </summary>
    public abstract class DataSourceHelper
    {
        private readonly DbHelper dbHelper;
        private readonly string procedureName;

        protected DataSourceHelper(DbHelper dbHelper, string procedureName)
        {
            this.dbHelper = dbHelper;
            this.procedureName = procedureName;
        }

        public DataTable DoQuery(IHashObject queryParams)
        {
            queryParams.CheckSetValue("operatorid", UserInfo.UserID);
            return dbHelper.ExecuteProcedure(procedureName, queryParams);
        }

        /// <summary>同上，并取出存储过程输出的合计 total</summary>
        public DataTable DoQuery(IHashObject queryParams, out decimal total)
        {
            DataTable table = DoQuery(queryParams);
            total = queryParams.GetValue<decimal>("total", 0);
            return table;
        }
    }
}
