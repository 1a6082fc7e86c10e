/*
 * Pages audit template rows that match a bill type, the VerifyID looked up from SType for the
 * given stypeid, an in/out type and an audit type, joined to employee for a second full name. The
 * constructor only stores the page parameters, and DoQuery builds one SQL text from them and runs
 * it through the base pager's DbHelper.
 */
using System;
using System.Data;
using System.Text;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Account;

namespace CarpaServer.AC
{
    /// <summary>
    /// 审核模板数据源
    /// </summary>
    [Serializable]
    public class AuditingTemplateDataSoucre : XWDbPagerDataSource
    {
        /// <summary>
        /// 查询类
        /// </summary>
        public AuditingTemplateDataSoucre(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // DoQuery later reads billtype, stypeid, adpricetype and audittype from this map.
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT atid,a.UserCode,a.FullName,b.FullName AS efullname, ");
            // An IsDefault of 1 shows as 是, and any other value, NULL included, shows as 否.
            sb.Append("CASE a.IsDefault WHEN 1 THEN '是' ELSE '否' END AS [default] ");
            sb.Append("FROM dbo.Ac_Auditing_Template a ");
            sb.Append("INNER JOIN dbo.employee b ON a.ETypeId = b.typeId ");
            // Missing integer parameters default to 0, and a NULL InOutType or audittype also
            // compares as 0. Single quotes in stypeid are doubled before it goes inside quotes, so
            // a'b becomes a''b.
            sb.AppendFormat("WHERE a.BillType = {0} AND a.STypeId = (SELECT VerifyID FROM dbo.SType WHERE TypeId = '{1}') and ISNULL(a.InOutType,0) = {2} and isnull(a.audittype,0) = {3}"
                            ,queryParams.GetValue<int>("billtype",0)
                            ,Convert.ToString(queryParams["stypeid"]).Replace("'", "''"),queryParams.GetValue<int>("adpricetype",0),queryParams.GetValue<int>("audittype",0));
            // Ordering by atid gives the pager a fixed row order.
            sb.Append("order by atid");
            return dbHelper.ExecuteSQL(sb.ToString());
        }
    }
}
