/*
 * Runs Web_GetBalanceGood with the goods and money bill ids from the page parameters and the
 * direction flag "O". When goodsbilltype is 161, it negates four quantity and money columns in
 * every returned row. DoQuery reads the queryParams field that the constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch {

	[Serializable]
	public class FillBalanceDoubleGoodsBillOutDataSource : XWDbPagerDataSource {

		public FillBalanceDoubleGoodsBillOutDataSource(IHashObject pageParams):base(UserInfo.ConnectionString){
			queryParams = pageParams;
		}

		protected override DataTable DoQuery(DbHelper dbHelper) {
			dbHelper.AddParameter("BillNumberId",((IDictionary<string,object>)queryParams)["goodsbillnumberid"]);
			dbHelper.AddParameter("MBillNumberId",((IDictionary<string,object>)queryParams)["moneybillnumberid"]);
			dbHelper.AddParameter("InOrOut","O");


			DataTable dt = dbHelper.ExecuteProcedure("Web_GetBalanceGood");
			for(int i = 0, count = dt.Rows.Count; i < count; i++){
				// goodsbilltype must be a boxed int for this cast. The check does not depend on
				// the row, so either the whole table flips or none of it does.
				if((int)((IDictionary<string,object>)queryParams)["goodsbilltype"] == 161){
					// Each column must be a non-null decimal for the unboxing cast; an ntotalmoney
					// of 120 becomes -120.
					dt.Rows[i]["qty"] = -1 * (decimal)dt.Rows[i]["qty"];
					dt.Rows[i]["ntotalmoney"] = -1 * (decimal)dt.Rows[i]["ntotalmoney"];
					dt.Rows[i]["uncompleteqty"] = -1 * (decimal)dt.Rows[i]["uncompleteqty"];
					dt.Rows[i]["nuncompletetotal"] = -1 * (decimal)dt.Rows[i]["nuncompletetotal"];		
				}
			}
			
			return dt;
		}
	}
}
