/*
 * Pages Web_QueryCountDownAtype results, passing the caller's parameters with type fixed at 3.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class CountDownAtypeSelector : XWDbPagerDataSource
    {
        public CountDownAtypeSelector(IHashObject pageParams):base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }      

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            // Overwrites any caller-given type in the shared parameter object, so the procedure
            // only sees 3.
            queryParams["type"] = 3;
            return dbHelper.ExecuteProcedure("Web_QueryCountDownAtype", queryParams);  
        }
    }
}
