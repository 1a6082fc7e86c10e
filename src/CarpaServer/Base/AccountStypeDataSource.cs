using System;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.Data.SqlTypes;
using CarpaServer;
using Carpa.Data;

namespace CarpaServer.Base
{
    /// <summary>
    /// 账户类别
    /// </summary>
    [Serializable]
    public class AccountStypeDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 账户类别 构造 的描述.
        /// </summary>
        /// <param name="pageParams">The page params.</param>
        public AccountStypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams holds the caller's pageParams object itself, so the two writes below
            // also change the caller's hash.
            queryParams = pageParams;
            // operatorid is always overwritten with the current user's ID, whatever the caller
            // passed.
            queryParams["operatorid"] = UserInfo.UserID;
            // A missing filter becomes an empty string, so the procedure always gets this
            // parameter.
            queryParams["filter"] = queryParams.GetValue<String>("filter","");
        }

        /// <summary>
        /// Does the query.(按DbHelper直接操作单据数据 完成数据查询操作)
        /// </summary>
        /// <param name="dbHelper">The db helper - 数据库访问操作帮助对象</param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_AccountStype",queryParams);
        }

    }
}
