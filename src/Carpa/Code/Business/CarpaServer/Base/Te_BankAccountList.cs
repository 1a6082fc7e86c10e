/*
 * Paged data source that lists bank accounts through the Web_QueryTe_BankAccountList stored
 * procedure.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class Te_BankAccountList : XWDbPagerDataSource
    {
        public Te_BankAccountList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            // These defaults are written into the caller's object, since queryParams refers to
            // that same object.
            pageParams["isdestroy"] = 0;
            pageParams["usercode"] = "";
            pageParams["fullname"] = "";
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Operator id and id are set again on every query, just before the procedure runs.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["id"] = -1;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryTe_BankAccountList", this.queryParams);
        }
    }
}
