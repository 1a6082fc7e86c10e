/*
 * Pages a query on the current user's connection string, and SearchHelper builds the rows from the
 * page parameters.
 */
using System;
using CarpaServer.Vch;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 通用查询
    /// </summary>
    [Serializable]
    public class SearchDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public SearchDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Stored for DoQuery, which the base pager calls later with its own DbHelper.
            queryParams = pageParams;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SearchHelper helper = new SearchHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
