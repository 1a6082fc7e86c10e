/*
 * Lists balance-adjustment records by running one stored procedure with the caller's page
 * parameters.
 */
using System;
using Carpa.Utils;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Teller
{
    /// <summary>
    /// 来往账调账单列表
    /// </summary>
    [Serializable()]
    public class BalanceRegulateList :  XWDbPagerDataSource
    {
        public BalanceRegulateList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The current user id is written before each query, overriding any caller-supplied
            // operatorid.
            this.queryParams["operatorid"] = UserInfo.UserID;
          
            return AppUtilsFunction.ExecuteProcedure("Web_QueryBalanceRegulateList", this.queryParams);
        }
    }
}
