/*
 * Fills a paged grid from the stored procedure Web_BCommissionListQuery. The constructor first
 * completes the page's parameter hash with a default dealbtypeid, the current user and mtype.
 * DoQuery then passes that hash on, and AddSummaryItems picks the totalled columns by the same
 * type value.
 */
using System;
using System.Data;
namespace CarpaServer.Commission {
	/***************************************************************************
	{配置结构:folderConst}
	*/

	/// <summary>
	/// B畯瑁姷郫虎
	/// </summary>
	[Serializable]
	public class BCommissionListDataSource : Carpa.XiWa.Script.XWDbPagerDataSource {
		/// <summary>Carpa 3000 生成的构造函数。</summary>
		public BCommissionListDataSource(Carpa.Web.Script.IHashObject pageParams)
			: base(UserInfo.ConnectionString) {
			queryParams = pageParams;

			if (queryParams["dealbtypeid"].ToString() == "") {
				// An empty dealbtypeid gets a default: for type WB or WK it asks GetBtypeAll("1"),
				// otherwise GetBtypeAll("cg"). A result of "3" gives "00000"; e.g. type WK with
				// result "5" gives "00001", any other type gives "00002".
				queryParams["dealbtypeid"] = queryParams["type"].ToString() == "WB" || queryParams["type"].ToString() == "WK" ? (AppUtils.GetBtypeAll("1") == "3" ? "00000" : "00001") : (AppUtils.GetBtypeAll("cg") == "3" ? "00000" : "00002");
			}
			queryParams["OperatorID"] = UserInfo.UserID;
			queryParams["mtype"] = queryParams["type"];
		}

		/// <summary>Carpa 3000 生成的函数</summary>
		protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper) {
			return AppUtilsFunction.ExecuteProcedure("Web_BCommissionListQuery", queryParams);
		}

		/// <summary>Carpa 3000 生成的函数</summary>
		public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items) {
			items.Add("qty");
			items.Add("total");
			// costtotal is summed only for types WB and WK.
			if (queryParams["type"].ToString() == "WB" || queryParams["type"].ToString() == "WK") {
				items.Add("costtotal");
			}

		}

	}
}
