/*
 * Feeds a pager with rows that BBS_CopyRightDataSourceHelper queries on the application
 * connection. The constructor keeps the caller's parameters and fills in a missing userid,
 * username or deptypeid with an empty string. DoQuery then passes the helper's table through
 * GetResultTable before paging.
 */
using System;
using System.Data;
using CarpaServer.NewOA;
using Carpa.XiWa.Script;
using Carpa.XiWa.Script.Dose.Doc;
using Carpa.Web.Script;
using CarpaServer;



namespace CarpaServer.NewOA
{
    /// <summary>
    /// 加载法律法规设定资料源
    /// </summary>
    [Serializable]
    public class BBS_CopyRightPagerSource : XWDbPagerDataSource
    {
        public BBS_CopyRightPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            // The caller's hash object itself is kept, so the defaults below are also added to it.
            queryParams = pageParams;
            // 设定参数的默认值
            if (!pageParams.ContainsKey("userid")) queryParams["userid"] = "";
            if (!pageParams.ContainsKey("username")) queryParams["username"] = "";
            if (!pageParams.ContainsKey("deptypeid")) queryParams["deptypeid"] = "";

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            BBS_CopyRightDataSourceHelper helper = new BBS_CopyRightDataSourceHelper(dbHelper);
            return GetResultTable(helper.DoQuery(queryParams));
        }

        /// <summary>
        /// 返回分页字段结果集处理，如修改结果字段内容
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable GetResultTable(DataTable dt)
        {
            // The table is returned unchanged, so the paged rows are exactly the helper's result.
            return dt;
        }
    }
}
