using System;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.Data.SqlTypes;

namespace CarpaServer.Base
{
    /// <summary>
    /// 资产运行情况 数据源
    /// </summary>
    [Serializable]
    public class AssetWorkingCondition : XWDbPagerDataSource
    {
        /// <summary>
        /// 资产运行情况 构造 的描述.
        /// </summary>
        /// <param name="pageParams">The page params.</param>
        public AssetWorkingCondition(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's hash object is kept as it is, so the search reset in DoQuery also shows
            // up in pageParams.
            queryParams = pageParams;
        }

        /// <summary>
        /// Does the query.(按DbHelper直接操作单据数据 完成数据查询操作)
        /// </summary>
        /// <param name="dbHelper">The db helper - 数据库访问操作帮助对象</param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // search is cleared every time the query runs, so any search value the caller supplied
            // never reaches the procedure.
            queryParams["search"] = "";
            return AppUtilsFunction.ExecuteProcedure("Web_QueryAssetWorkingCondition",queryParams);
        }
    }
}
