/*
 * Pages combination product sets from the Web_QueryCombinationProductSet stored procedure; the
 * constructor prepares the parameter object that DoQuery later passes on.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa;
using Carpa.Data.Common;

namespace CarpaServer.Sale
{
    [Serializable]
    public class CombinationProductSetXWDbPagerDataSource : XWDbPagerDataSource
    {
        #region Constructor
        public CombinationProductSetXWDbPagerDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // Each text filter is rewritten through GetValue with an empty-string fallback, so
            // usercode, fullname, summary and standard are passed to the procedure even if the
            // page sent none.
            queryParams["usercode"] = queryParams.GetValue<string>("usercode", string.Empty);
            queryParams["fullname"] = queryParams.GetValue<string>("fullname", string.Empty);
            queryParams["summary"] = queryParams.GetValue<string>("summary", string.Empty);
            queryParams["standard"] = queryParams.GetValue<string>("standard", string.Empty);
        }
        #endregion

        /// <summary>
        /// The empty body means this source does no work of its own after the join step.
        /// </summary>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The query runs through AppUtilsFunction, and the dbHelper passed in is not used.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryCombinationProductSet", queryParams);
        }
    }
}
