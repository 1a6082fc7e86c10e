/*
 * Supplies the QP operation-sort list. The constructor ensures a fullname parameter exists, and
 * DoQuery returns id, fullname and pycode of every QP_OperationSort row, ordered by ID.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web;
using Carpa.Web.DataContainer;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Newtonsoft.Json.Linq;
using CarpaServer.Script;
namespace CarpaServer.QP.Base {
	[System.Serializable]
	public class OperationSortListDataSource : XWDbPagerDataSource {
		public OperationSortListDataSource(IHashObject pageParams)
		 : base(UserInfo.ConnectionString) {
			this.queryParams = pageParams;
			// Add runs only when the key is absent, so an existing fullname is kept and no
			// duplicate-key error can arise.
			if(!this.queryParams.ContainsKey("fullname")) this.queryParams.Add("fullname", "");
	
		}
		
		protected override System.Data.DataTable DoQuery(DbHelper dbHelper) {
			return AppUtilsFunction.ExecuteSQL("SELECT id,fullname,pycode FROM QP_OperationSort ORDER BY ID ");
		}
		
	}
}
