/*
 * Supplies paged query results filtered by a parent id. The constructor keeps the page parameters
 * as the query parameters and makes sure a parid entry exists. DoQuery then hands those parameters
 * and the pager's DbHelper to AC_NewAtypeByParenetDataSourceHelper and returns its DataTable.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class AC_NewAtypeByParenetDataSource : XWDbPagerDataSource
    {

        public AC_NewAtypeByParenetDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;

            // Because queryParams is the same object as pageParams, a missing parid is defaulted
            // to "00000" in the caller's parameters too.
            if (!pageParams.ContainsKey("parid"))
                queryParams["parid"] = "00000";
            else
                queryParams["parid"] = pageParams["parid"];
        }



        /// <summary>
        /// 执行查询处理
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            AC_NewAtypeByParenetDataSourceHelper aNewAtypeByParenetDataSourceHelper = new AC_NewAtypeByParenetDataSourceHelper(dbHelper);
            return aNewAtypeByParenetDataSourceHelper.DoQuery(queryParams);
        }
    }
}
