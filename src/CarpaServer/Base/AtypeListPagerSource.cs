/*
 * Lists accounts page by page: the constructor stamps the caller's parameters with fixed filters
 * and the current user, and DoQuery hands them unchanged to AtypePageHelper.List.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Server.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 账户列表分页数据源
    /// </summary>
    [Serializable]
    public class AtypeListPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams">分页参数</param>
        public AtypeListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Only non-deleted rows of the Atype table are requested, and the current user's ID
            // fills both chvOperatorID and MagEType.
            this.queryParams["ifDeleted"] = 0;
            this.queryParams["chvOperatorID"] = UserInfo.UserID;
            this.queryParams["DbName"] = "Atype";
            this.queryParams["MagEType"] = UserInfo.UserID;
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="dbHelper">数据库访问助手</param>
        /// <returns>查询得到的表</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AtypePageHelper.List(this.queryParams);
        }
    }
}
