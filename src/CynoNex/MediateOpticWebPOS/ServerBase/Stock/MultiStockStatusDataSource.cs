/*
 * Supplies paged stock-status lines for a store warehouse. The constructor fixes sorting,
 * zero-quantity display and the store in the shared parameter table, DoQuery adds operator and
 * product keys and runs a stored procedure with it, and AddSummaryItems names the totalled
 * columns.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

using CarpaServer;

namespace CarpaServer.Stock
{
	/// <summary>
	/// 门店仓库存状况 数据源。
	/// </summary>
	[Serializable]
	public class MultiStockStatusLineDataSource : XWDbPagerDataSource
	{
		#region Constructors

		public MultiStockStatusLineDataSource( IHashObject pageParams )
            : base(UserInfo.ConnectionString) {
			// queryParams is the caller's pageParams object, so the overrides below change the
			// caller's table too.
			queryParams = pageParams;

			queryParams["sorttype"] = "asc";
			queryParams["sortfield"] = "a.usercode";
            queryParams["showzeroqty"] = "1";

			// Requires a ktypename entry; its value is stored back as a string.
			queryParams["ktypename"] = pageParams["ktypename"].ToString();

            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
		}

		#endregion Constructors



		#region Implement Class DataSource Abstract Methods

		protected override DataTable DoQuery( DbHelper dbHelper ) {
            queryParams["OperatorID"] = UserInfo.UserID;

            // The procedure reads the product as PTypeID, copied from the page's typeid.
            queryParams["PTypeID"] = queryParams["typeid"];
            // Defaults to 0 when the page gave no showstockstop.
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);

            return AppUtilsFunction.ExecuteProcedure("Gp_QueryMultiStockLine", queryParams);
		}

		

		#endregion


		#region IXWQueryDataSource Members

		public override void AddSummaryItems( SummaryItemCollection items ) {
			items.Add( "qty" );

            items.Add("borrowqty");
            items.Add("lendqty");
			items.Add("sjczqty");
			items.Add("total");
		}

		#endregion
	}
}
