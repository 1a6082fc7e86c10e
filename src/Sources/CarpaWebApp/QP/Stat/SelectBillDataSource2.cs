/*
 * Provides a paged data source that sends the page parameters to Qp_SelectRecpionPtype, after
 * billids goes through CheckSetValue and OperatorID is set to the current user.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
	[Serializable]
	public class SelectBillDataSource2 : XWDbPagerDataSource
	{
		public SelectBillDataSource2 (IHashObject pageParams)
			: base (UserInfo.ConnectionString) 
		{
            queryParams = pageParams;
            queryParams.CheckSetValue("billids", "");
            queryParams["OperatorID"] = UserInfo.UserID;
		}

		// 实际查询方法
		protected override DataTable DoQuery ( DbHelper dbHelper )
		{
            return AppUtilsFunction.ExecuteProcedure("Qp_SelectRecpionPtype", queryParams);
		}
	}
}
