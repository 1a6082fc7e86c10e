/*
 * Builds and runs one SQL query that lists the bills chosen for batch automatic auditing, each
 * joined with its bill type name and its SType full name. The constructor keeps the page
 * parameters, and DoQuery reads the comma-separated billids from them and returns the resulting
 * table.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.AC
{
    /// <summary>
    /// 单据自动稽核批量选择数据源
    /// </summary>
    [Serializable]
    public class AuditingTemplateBatchSelectDataSoucre : XWDbPagerDataSource
    {
        #region 构造函数 + AuditingTemplateBatchSelectDataSoucre(IHashObject pageParams) +
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams">页面参数</param>
        public AuditingTemplateBatchSelectDataSoucre(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Kept for DoQuery, which reads the billids entry from these parameters.
            queryParams = pageParams;
        }

        #endregion

        #region DoQuery
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StringBuilder querySql = new StringBuilder();
            querySql.Append("SELECT BillNumberId,BillDate,BillCode,a.BillType,b.BillName,Stypeid,FullName AS sfullname  FROM dbo.BillIndex a ");
            querySql.Append("INNER JOIN dbo.BillName b ON a.BillType = b.Billtype ");
            querySql.Append("INNER JOIN dbo.SType c ON a.Stypeid = c.TypeId ");
            // Single quotes are doubled so the id list stays inside the quoted string literal
            // built on the next line.
            string billIds = Convert.ToString(queryParams["billids"]).Replace("'", "''");
            // dbo.f_split breaks the list at commas, so billids is expected to look like 12,15,20.
            querySql.AppendFormat("WHERE BillNumberId IN (SELECT * FROM dbo.f_split('{0}',','))", billIds);
            //注意：请勿随意修改数据类型，以免引发未知错误
            querySql.Append(" AND a.BillType IN (159,11,45,160,305,139,140,142,141,34,6,161,126,144,146,145,21,187,188,201,202,9,14,16,116,115,128,129,4,189,66,190,148,150,149,151,36,84,85,78,158,77,93,5,10,57,205,181,183,166,167,168,170,172,173,174,212,213,214,215)");
            return dbHelper.ExecuteSQL(querySql.ToString());
        }

        #endregion
    }
}
