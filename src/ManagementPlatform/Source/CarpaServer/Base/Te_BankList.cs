/*
 * Pages the bank list through a stored procedure, always with an empty search term.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class Te_BankList : XWDbPagerDataSource
    {
        public Te_BankList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The cast refers to the same object the caller passed in, so the blanked search value
            // is visible to the caller as well.
            IDictionary<string, object> obj = (IDictionary<string, object>)pageParams;
            obj["search"] = "";

            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryTe_BankList", queryParams);
        }
    }
}
