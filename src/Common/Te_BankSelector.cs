/*
 * Supplies bank list rows to a pager by running the stored procedure Web_QueryTe_BankList with the
 * parameters the page passed in.
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

using CarpaServer.Utils;

namespace CarpaServer.Common
{
    /// <summary>
    /// 银行选择器
    /// </summary>
    [Serializable]
    public class Te_BankSelector : XWDbPagerDataSource
    {
        public Te_BankSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page parameters are stored unchanged and forwarded as the procedure's inputs.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryTe_BankList", queryParams);
        }
    }
}
