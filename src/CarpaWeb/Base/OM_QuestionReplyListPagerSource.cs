/*
 * Lists the rows of om_questionreply for a pager, newest createdtime first, and adds no summary
 * items.
 */
using System;
using System.Web;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Enyim.Caching;
using Enyim.Caching.Memcached;

namespace CarpaServer.Base
{
    [Serializable]
    public class OM_QuestionReplyListPagerSource : XWDbPagerDataSource
    {
        public OM_QuestionReplyListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // string.Format gets no arguments here, so the SQL is the literal text and does not
            // depend on queryParams.
            string sql = string.Format(@"select * from om_questionreply order by createdtime desc");
            // Runs through AppUtilsFunction.ExecuteSQL rather than the dbHelper argument.
            return AppUtilsFunction.ExecuteSQL(sql);
        }

        /// <summary>
        /// Left empty, so this source adds nothing to the collection it is given.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }
    }
}
