/*
 * Fills a paged grid from the stored procedure Web_NewJCommissionLineQuery, using the page's
 * parameter hash after the constructor adds the current user and copies type into mtype.
 * AddSummaryItems totals ten paired quantity and amount columns.
 */
using System;
using System.Data;
namespace CarpaServer.Commission {
	/***************************************************************************
	{配置结构:folderConst}
	*/

	/// <summary>
	/// 急速傭金表
	/// </summary>
	[Serializable]
	public class JCommissionLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource {
		/// <summary>Carpa 3000 生成的构造函数。</summary>
		public JCommissionLineDataSource(Carpa.Web.Script.IHashObject pageParams)
			: base(UserInfo.ConnectionString) {
			queryParams = pageParams;
			queryParams["OperatorID"] = UserInfo.UserID;
			queryParams["mtype"] = queryParams["type"];
			// Whatever sortFild or sortType the page sent is overwritten, so each query goes out
			// with an empty sort field and ascending order.
			queryParams["sortFild"] = "";

			queryParams["sortType"] = "asc";
		}

		/// <summary>Carpa 3000 生成的函数</summary>
		protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper) {
			return AppUtilsFunction.ExecuteProcedure("Web_NewJCommissionLineQuery", queryParams);
		}

		/// <summary>Carpa 3000 生成的函数</summary>
		public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items) {
			// Each qty column is paired with its total column, and the names must match the
			// procedure's result columns.
			items.Add("sqnojsqty");
			items.Add("sqnojstotal");
			items.Add("qmnojsqty");
			items.Add("qmnojstotal");
			items.Add("fhqty");
			items.Add("fhtotal");
			items.Add("thqty");
			items.Add("thtotal");
			items.Add("jsqty");
			items.Add("jstotal");
		}
	}
}
