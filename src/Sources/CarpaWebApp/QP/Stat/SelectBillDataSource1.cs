/*
 * Provides a paged data source that runs the stored procedure Qp_SelectRecpionIndex. The
 * constructor prepares the parameter table that DoQuery later sends, so a query reflects whatever
 * that table holds when DoQuery runs.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
	[Serializable]
	public class SelectBillDataSource1 : XWDbPagerDataSource
	{
		public SelectBillDataSource1 (IHashObject pageParams)
			: base (UserInfo.ConnectionString) 
		{
			queryParams               = pageParams;
            // billcode, startdate and enddate are always overwritten, whatever the page sent; the
            // type ids only go through CheckSetValue.
            queryParams["billcode"]   = "";
            queryParams["startdate"] = AppUtils.CheckMonthProcDate ();
			queryParams["enddate"]    = AppUtils.GetCruDate ();
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("etypeid", "");
            queryParams.CheckSetValue("dtypeid", "");
            queryParams["OperatorID"] = UserInfo.UserID;

		}

		// 实际查询方法
		protected override DataTable DoQuery ( DbHelper dbHelper )
		{
            return AppUtilsFunction.ExecuteProcedure("Qp_SelectRecpionIndex", queryParams);
		}
	}
}
