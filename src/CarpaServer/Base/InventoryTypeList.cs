using System;
using System.Data;

using System.Web;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

using CarpaServer.DataModel;
namespace CarpaServer.Base
{
	/// <summary> A data access component providing collection data service. </summary>
	[Serializable]
	public class InventoryTypeList : XWDbPagerDataSource
	{
		
		public InventoryTypeList(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
		}

		/// <summary> Executes a query to get data from the database. </summary>
		/// <param name="dbHelper">database helper.</param>
		/// <returns>datatable.</returns>
		protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
		{
			// All four keys are overwritten on every query, so values under these names from the
			// page never reach the procedure.
			queryParams ["tid"]=-1;
			// The stype and operator come from the logged-in user.
			queryParams ["stypeid"]=UserInfo.StypeID ;
			queryParams ["operatorid"] =UserInfo.UserID; 
			queryParams ["type"] =1;
			return dbHelper.ExecuteProcedure ("Web_Base_QueryInventoryTypeList", queryParams);
		}
	}
}
