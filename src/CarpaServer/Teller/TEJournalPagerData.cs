/*
 * Pages bank-journal check-relevance rows for the session user. DoQuery, run by the pager base,
 * passes the account, cid and include flag from the request with defaults, plus queryType 0, to
 * Web_TEBankStatementCheckRelevanceQuery, and returns its table unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web;
using Carpa.Web.Script;

namespace CarpaServer.Teller
{
    using Carpa.XiWa.Script;

    [Serializable]
    public class TEJournalPageData : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams">数据参数</param>
        public TEJournalPageData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Puts the user into the shared hash, while DoQuery passes UserInfo.UserID directly.
            queryParams["operatorid"] = UserInfo.UserID;
        }

        /// <summary>
        /// 执行数据查询
        /// </summary>
        /// <param name="dbHelper">数据助手</param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing account id becomes "-1"; cid defaults to "1" and isContain to "0".
            dbHelper.AddParameter("@AccountId", queryParams.GetValue<string>("accountid", "-1"));
            dbHelper.AddParameter("@cid", queryParams.GetValue<string>("cid", "1"));
            dbHelper.AddParameter("@isContain", queryParams.GetValue<string>("iscontain", "0"));
            // Fixed at 0 here; TEStatementPagerData calls the same procedure with 1.
            dbHelper.AddParameter("@queryType", 0);
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);

            System.Data.DataTable result = dbHelper.ExecuteProcedure("Web_TEBankStatementCheckRelevanceQuery");
            return result;
        }
    }
}
