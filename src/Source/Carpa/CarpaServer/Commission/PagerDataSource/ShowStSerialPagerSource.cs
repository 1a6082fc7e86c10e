/*
 * Pages the result of the Web_QueryStdxSerialCount stored procedure, passing it every entry of the
 * caller's page parameters plus the current user's ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Commission
{
    [Serializable]
    public class ShowStSerialPagerSource : XWDbPagerDataSource
    {
        public ShowStSerialPagerSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // OperatorId is written into the same dictionary the caller passed, replacing any
            // value already held under that key.
            queryParams = pageParams;
            ((IDictionary<string, object>)queryParams)["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("Web_QueryStdxSerialCount", queryParams);
            return table;
        }
    }

}
