/*
 * Paged data source that returns every CarriageUnit row, sorted by UserCode.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class ExpAndCommentDataSource : XWDbPagerDataSource
    {
        public ExpAndCommentDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The query takes no parameters, so neither the page parameters nor dbHelper change
            // which rows come back.
            string sql = @"SELECT * FROM CarriageUnit ORDER BY UserCode";
            return AppUtilsFunction.ExecuteSQL(sql);
        }
    }
}
