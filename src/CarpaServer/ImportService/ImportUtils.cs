/*
 * Small shared types for the import: a per-row result record, the target connection string, and a
 * factory for a DbHelper bound to that string. ConfigInfo carries the bill type, the operator and
 * the ledger flag that the processing helpers read.
 */
using Carpa.Web.Script;

namespace CarpaServer.ImportService
{
    /// <summary>
    /// 导入的一行结果：行号、返回值（0 成功，负数失败）与提示
    /// </summary>
    public class ResultData
    {
        public int rowid;
        public int returnid;
        public string errmsg;

        public ResultData()
        {
        }

        public ResultData(int rowid, int returnid, string errmsg)
        {
            this.rowid = rowid;
            this.returnid = returnid;
            this.errmsg = errmsg;
        }
    }

    /// <summary>
    /// 导入所连的账套
    /// </summary>
    public class ConnectData
    {
        /// <summary>账套数据库的连接串</summary>
        public string ConnectionString;
    }

    /// <summary>
    /// 导入共用的方法
    /// </summary>
    public static class ImportUtils
    {
        /// <summary>连到导入的账套</summary>
        public static DbHelper CreateDbHelper(ConnectData connectData)
        {
            // Each call creates a new DbHelper, which is IDisposable, and the caller owns and
            // disposes it.
            return new DbHelper(connectData.ConnectionString);
        }
    }
}

namespace CarpaServer.ImportService.BillModel
{
    /// <summary>
    /// 导入的设置：单据类型与操作员
    /// </summary>
    public class ConfigInfo
    {
        public string billtype;
        public string UserID;
        /// <summary>账套启用了总账</summary>
        public bool isuseacsystem;
    }
}
