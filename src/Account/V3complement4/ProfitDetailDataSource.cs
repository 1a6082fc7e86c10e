/*
 * Runs Web_QueryProfitDetail with the caller's page parameters plus the current user's ID and
 * returns its table to the pager base.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Account;

namespace CarpaServer.Account
{
    /// <summary>
    /// 查询提供数据源
    /// </summary>
    [Serializable]      
    public class ProfitDetailDataSource : XWDbPagerDataSource
    {  
		public ProfitDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
			this.queryParams = pageParams;
            // Adding OperatorID to the shared map sends it to the procedure with the other
            // parameters.
            queryParams["OperatorID"] = UserInfo.UserID;
		}

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryProfitDetail",queryParams);
        }
    }
}
