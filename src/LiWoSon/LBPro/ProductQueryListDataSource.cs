/*
 * Pages a product quantity query. The constructor writes fixed filter and sort settings into the
 * caller's parameter object. DoQuery adds the reporting flag and hands those parameters to
 * ProductQueryListDataSourceHelper, which builds the table.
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
namespace CarpaServer.LendBorrow {
	[System.Serializable]
	public class ProductQueryListDataSource : XWDbPagerDataSource {
		public ProductQueryListDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString) {
			this.queryParams = pageParams;
			// These keys are always overwritten, so any linetype, isson, sort or showzero value
			// passed in by the caller is replaced.
			this.queryParams["linetype"] = 0;
			this.queryParams["isson"] = 0;
			this.queryParams["sortfield"] = "qty";
			this.queryParams["sorttype"] = "asc";
			this.queryParams["showzero"] = 1;
		}
		
		protected override DataTable DoQuery(DbHelper dbHelper) {
			this.queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
			ProductQueryListDataSourceHelper dh = new ProductQueryListDataSourceHelper(dbHelper);
			return dh.DoQuery(this.queryParams);
		}

		/// <summary>
		/// Registers qty as the only summary column, matching the default sort field.
		/// </summary>
		public override void AddSummaryItems(SummaryItemCollection items) {
			items.Add("qty");
		}
	}
}
