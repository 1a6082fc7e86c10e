/*
 * Runs Web_GetBalanceGoodread with the goods and money bill ids from the page parameters and the
 * direction flag "O". When goodsbilltype is 161, it negates the qty, totalmoney, completeqty and
 * completetotal columns of each row. It also registers those four columns as summary items.
 * DoQuery reads the queryParams field that the constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch {

	[Serializable]
	public class FillBalanceShowDblGoodsProcessOutDataSource : XWDbPagerDataSource {

		public FillBalanceShowDblGoodsProcessOutDataSource(IHashObject pageParams):base(UserInfo.ConnectionString){
			queryParams = pageParams;
		}

		protected override DataTable DoQuery(DbHelper dbHelper) {
			dbHelper.AddParameter("BillNumberId",((IDictionary<string,object>)queryParams)["goodsbillnumberid"]);
			dbHelper.AddParameter("MBillNumberId",((IDictionary<string,object>)queryParams)["moneybillnumberid"]);
			dbHelper.AddParameter("InOrOut","O");


			DataTable dt = dbHelper.ExecuteProcedure("Web_GetBalanceGoodread");
						for(int i = 0, count = dt.Rows.Count; i < count; i++){
				// goodsbilltype must hold a boxed int. The check does not vary by row, so the
				// whole table flips or none of it does.
				if((int)((IDictionary<string,object>)queryParams)["goodsbilltype"] == 161){
					// A null in any of these columns makes the decimal cast throw; completeqty 2
					// becomes -2.
					dt.Rows[i]["qty"] = -1 * (decimal)dt.Rows[i]["qty"];
					dt.Rows[i]["totalmoney"] = -1 * (decimal)dt.Rows[i]["totalmoney"];
					dt.Rows[i]["completeqty"] = -1 * (decimal)dt.Rows[i]["completeqty"];
					dt.Rows[i]["completetotal"] = -1 * (decimal)dt.Rows[i]["completetotal"];		
				}
			}
			
			return dt;
		}

		/// <summary>
		/// Names the same four columns that DoQuery may negate.
		/// </summary>
		public override void AddSummaryItems(SummaryItemCollection items) {
			items.Add("qty");
			items.Add("totalmoney");
			items.Add("completeqty");
			items.Add("completetotal");
		}
	}
}
