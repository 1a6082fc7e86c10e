/*
 * Runs one stored procedure per subclass. DoQuery applies the operatorid step to the page's
 * parameters, then executes the procedure named at construction through the DbHelper. The out
 * overloads then read the first non-DBNull output parameter as a number, and give 0 when there is
 * none.
 */
using System;
using System.Collections.Generic;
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
            // Runs on the caller's own parameter object, so whatever CheckSetValue stores under
            // operatorid stays there after the call.
            queryParams.CheckSetValue("operatorid", UserInfo.UserID);
            return dbHelper.ExecuteProcedure(procedureName, queryParams);
        }

        /// <summary>同上，并取出存储过程的输出参数（如合计）</summary>
        public DataTable DoQuery(IHashObject queryParams, out decimal output)
        {
            DataTable table = DoQuery(queryParams);
            output = Convert.ToDecimal(FirstOutput() ?? 0);
            return table;
        }

        /// <summary>同上，并取出存储过程的输出参数（如是否显示合计）</summary>
        public DataTable DoQuery(IHashObject queryParams, out int output)
        {
            DataTable table = DoQuery(queryParams);
            output = Convert.ToInt32(FirstOutput() ?? 0);
            return table;
        }

        /// <summary>
        /// Walks the outputs in the order the collection gives them. Example: outputs DBNull then
        /// 42 give 42. All DBNull gives null, which callers turn into 0.
        /// </summary>
        private object FirstOutput()
        {
            foreach (KeyValuePair<string, object> item in dbHelper.OutputParameters)
                if (!(item.Value is DBNull)) return item.Value;
            return null;
        }
    }
}
