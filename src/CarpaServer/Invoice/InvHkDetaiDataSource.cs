/*
 * Serves a paged invoice detail list from the Web_QueryInVoiceHkDetail procedure, with five
 * columns totalled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Invoice
{
	[Serializable]
	public class InvHkDetailDataSource : XWDbPagerDataSource
	{
		public InvHkDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
			((IDictionary<string, object>)this.queryParams)["OperatorId"] = UserInfo.UserID;
			((IDictionary<string, object>)this.queryParams)["Comment"] = "";

            ((IDictionary<string, object>)this.queryParams)["nType"] = ((IDictionary<string, object>)this.queryParams)["type"];

		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{         
            // dbHelper is not used. The procedure receives queryParams with the keys set above.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryInVoiceHkDetail", this.queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("totalmoney");
			items.Add("preferencemoney");
            items.Add("kptotal");
            items.Add("skptotal");
            items.Add("hktotal");
		}
	}
}
