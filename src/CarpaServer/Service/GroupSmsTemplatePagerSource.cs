/*
 * Pages SMS group templates by building SQL text in DoQuery from the page's filters: text filters
 * become escaped LIKE clauses, and two boolean flags choose a send-user value.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using System.Text;
using Carpa;
using Carpa.Data.Common;



namespace CarpaServer.Service
{
    [Serializable]
    public class GroupSmsTemplatePagerSource : XWDbPagerDataSource
    {
        #region Constructor
        public GroupSmsTemplatePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        #endregion

        #region Implements private override void XDataSource
        //执行查询
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StringBuilder strSql = new StringBuilder();

            // WHERE 1=1 lets every optional filter below start with AND; the CASE maps
            // templatesendtype 0, 1 and any other value to display labels.
            strSql.Append("SELECT id,smstemplatecode,smstemplatename,stypeid,sfullname,"
+ " CASE WHEN templatesendtype=0 THEN '定时发送' WHEN templatesendtype=1  THEN '保存即发送' ELSE '生日自动发送' END AS templatesendtype,"
+ "templatesendtimedate,templatesendtime,templatesendtimedatebydatabegin,templatesendtimedatebydataend,templatesendtimetype,templatesenduser,templatesendusermobile,smsbeizhu,smstemplatecontent"
+ " FROM SMSGroupTemplate Where 1=1 ");

           
            // A text filter is added only when its value is neither null nor empty, and it matches
            // anywhere in the column.
            if (queryParams.GetValue<string>("smscode") != "" && queryParams.GetValue<string>("smscode") != null)
                strSql.Append(" AND smstemplatecode like '%" + EscapeLike(queryParams.GetValue<string>("smscode")) + "%' ");
            if (queryParams.GetValue<string>("smsname") != "" && queryParams.GetValue<string>("smsname") != null)
                strSql.Append(" AND smstemplatename like '%" + EscapeLike(queryParams.GetValue<string>("smsname")) + "%' ");
            if (queryParams.GetValue<string>("smscontent") != "" && queryParams.GetValue<string>("smscontent") != null)
                strSql.Append(" AND smstemplatecontent like '%" + EscapeLike(queryParams.GetValue<string>("smscontent")) + "%' ");
            // The send-user condition is added only when exactly one of user1 and user2 is true,
            // giving 0 or 1; both true or both false add nothing.
            if (queryParams.GetValue<bool>("user1") == true && queryParams.GetValue<bool>("user2") == false)
                strSql.Append(" AND templatesenduser =0 ");
            if (queryParams.GetValue<bool>("user2") == true && queryParams.GetValue<bool>("user1") == false)
                strSql.Append(" AND templatesenduser =1 ");

            return dbHelper.ExecuteSQL(strSql.ToString());
        }

        /// <summary>
        /// Doubles single quotes to keep the value inside its SQL literal, and brackets [, % and _
        /// so LIKE treats them as plain characters; '[' is replaced first so the brackets added
        /// later are not escaped again, e.g. "5%_x'" becomes "5[%][_]x''".
        /// </summary>
        private static string EscapeLike(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        //添加合计项
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
        #endregion
    }
}
