/*
 * Backs a paged grid of LendSerialStart records. The constructor stores the search parameters.
 * DoQuery passes them to the static LendSerialStartPageHelper.List and keeps the result in a field
 * as well as returning it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// CarpaServer.Service.LendSerialStart dgdatasource
    /// </summary>
    [Serializable]
    public class LendSerialStartListPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Marked NonSerialized, so the cached table is left out when this serializable source is
        /// serialized and is null until DoQuery runs again.
        /// </summary>
        [NonSerialized]
        private DataTable table = null;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pageParams">search params conditiond</param>
        public LendSerialStartListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        /// <summary>
        /// 执行查询，返回查询“<返回值>”以供表格页面绑定
        /// </summary>
        /// <param name="dbHelper">数据访问帮助类实例，由框架初始化并释放。</param>
        /// <returns>返回供表格页面绑定的查询结果“<返回值>”</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            table = LendSerialStartPageHelper.List(queryParams);
            return table;
        }
    }
}
