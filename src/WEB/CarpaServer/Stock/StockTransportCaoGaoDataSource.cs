/*
 * Pager data source that keeps the page parameters with the current user as OperatorID and hands
 * them to StockTransportCaoGaoDataSourceHelper to run the query.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using System.Runtime.Serialization.Json;

namespace CarpaServer.Stock {
	[Serializable]
	public class StockTransportCaoGaoDataSource : XWDbPagerDataSource {
		public StockTransportCaoGaoDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString) {
			// The passed object itself is kept rather than copied, so the OperatorID written below
			// also shows up in the caller's parameters.
			this.queryParams = pageParams;
			this.queryParams["OperatorID"] = UserInfo.UserID;
		}

		protected override DataTable DoQuery(DbHelper dbHelper) {

			StockTransportCaoGaoDataSourceHelper helper = new StockTransportCaoGaoDataSourceHelper(dbHelper);
			return helper.DoQuery(queryParams);
		}
	}
}
