/*
 * Serves paged query results by storing the page parameters at construction. When the pager asks,
 * it passes them with its DbHelper to AC_NewAtypeDataSourceHelper and returns that helper's
 * DataTable unchanged.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class AC_NewAtypeDataSource : XWDbPagerDataSource
    {

        public AC_NewAtypeDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
            //创建查询对象
            queryParams = pageParams;
        }

        /// <summary>
        /// 执行查询处理
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // A new helper is built for each query and bound to the DbHelper passed in.
            AC_NewAtypeDataSourceHelper aNewAtypeDataSourceHelper = new AC_NewAtypeDataSourceHelper(dbHelper);
            return aNewAtypeDataSourceHelper.DoQuery(queryParams);
        }
    }
}
