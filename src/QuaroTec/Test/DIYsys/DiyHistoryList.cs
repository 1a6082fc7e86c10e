/*
 * Pages history rows by running a stored procedure on the caller's page parameters, with the bill
 * number id also set under a lowercase key before the query.
 */
using System;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;

namespace CarpaServer.Test.DIYsys
{
    [Serializable]
    public class DiyHistoryList : XWDbPagerDataSource
    {
        public DiyHistoryList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Copies the value stored under "BillNumberId" into the lowercase "billnumberid" key.
            queryParams["billnumberid"] = pageParams.GetValue<string>("BillNumberId");
        }

        protected override DataTable DoQuery(DbHelper dbhelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_Web_DiyHistorybill", queryParams);
        }
    }
}
