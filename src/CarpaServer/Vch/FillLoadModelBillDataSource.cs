/*
 * Serves as a paged data source for loading produce bills from a template, filled by a stored
 * procedure that receives the page parameters plus the current user's ID.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 加载生产单（模板）
    /// </summary>
    [Serializable]
    public class FillLoadModelBillDataSource : XWDbPagerDataSource
    {
		public FillLoadModelBillDataSource( IHashObject pageParams ) : base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
            // Overwrites any OperatorID the caller sent, so the procedure always sees the
            // logged-in user.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The supplied dbHelper is not used here.
            return AppUtilsFunction.ExecuteProcedure("Web_LoadProduceModel", queryParams);
        }
    }
}
