/*
 * Runs stored procedures and SQL against the current account set. Each call opens and disposes its
 * own helper. Calls share no helper, so nothing here groups two calls into one transaction.
 * Whatever DbHelper returned is handed back and used after that helper is disposed.
 */
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 以当前账套执行数据库命令的公共方法
    /// </summary>
    public static class AppUtilsFunction
    {
        /// <summary>执行存储过程，参数取自哈希</summary>
        public static DataTable ExecuteProcedure(string procedureName, IHashObject parameters)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.ExecuteProcedure(procedureName, parameters);
            }
        }

        /// <summary>执行存储过程，参数取自哈希，返回结果的行</summary>
        public static IHashObjectList ProcedureSelect(string procedureName, IHashObject parameters)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.ProcedureSelect(procedureName, parameters);
            }
        }

        /// <summary>执行存储过程，取出输出参数，返回结果的行</summary>
        public static DataTable ExecuteProcedureAndOutputParameter(string procedureName, IHashObject parameters, out IHashObject outputs)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // DbHelper takes the out parameter before the parameter hash, the reverse of this
                // wrapper's order.
                return dbHelper.ExecuteProcedureAndOutputParameter(procedureName, out outputs, parameters);
            }
        }

        /// <summary>执行存储过程，返回其输出参数</summary>
        public static IHashObject ExecuteOutputParameterProcedure(string procedureName, IHashObject parameters)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.ExecuteOutputParameterProcedure(procedureName, parameters);
            }
        }

        /// <summary>执行 SQL 文本</summary>
        public static DataTable ExecuteSQL(string sql)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The SQL text runs as given with no parameter list, so any values must already be
                // written into the text by the caller.
                return dbHelper.ExecuteSQL(sql);
            }
        }

        /// <summary>查询的第一行第一列转成整数</summary>
        public static int ExecuteIntSQL(string sql)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Returns the first column of the first row as an int.
                return dbHelper.ExecuteIntSQL(sql);
            }
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public static IHashObject SelectFirstRow(string sql)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Returns null when the query has no rows.
                return dbHelper.SelectFirstRow(sql);
            }
        }
    }
}
