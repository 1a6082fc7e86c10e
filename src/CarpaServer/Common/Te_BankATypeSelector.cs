/*
 * Feeds the bank account type selector by passing the page parameters to a stored procedure.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using System.Data.SqlClient;

namespace CarpaServer.Common
{
    /// <summary>
    /// 银行账户类型选择-查询数据源
    /// </summary>
    [Serializable]
    public class Te_BankATypeSelector : XWDbPagerDataSource
    {
        public Te_BankATypeSelector(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // parid is set to an empty string when the selector is built, before any query runs.
            queryParams["parid"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // operatorid is reset from the current user on every query, overwriting any value the
            // caller passed in.
            queryParams["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryTe_BankAType", queryParams);
        }
    }
}
