/*
 * Pages sale and repair detail rows from QP_QuerySaleAndRepair_Detail, copying the start date and
 * type IDs under other key names. It totals qty and total, and adds costtotal and maoli only when
 * Limit.LIMIT_CHECKCOSTPRICE is set.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Vch
{
	[Serializable]
	public class QP_SaleAndRepairDetailServiceDataSource : XWDbPagerDataSource
	{
		public QP_SaleAndRepairDetailServiceDataSource (IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			queryParams["BeginDate"]=queryParams["startdate"];
			queryParams["OperatorID"]=UserInfo.UserID;
			// The *Name and Department keys receive the raw ID values, and the original ID keys
			// stay in the parameters too.
			queryParams["EtypeName"]=queryParams["etypeid"];
			queryParams["BtypeName"]=queryParams["btypeid"];
			queryParams["PTypeName"]=queryParams["ptypeid"];
			queryParams["Department"]=queryParams["dtypeid"];
			
		}
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteProcedure("QP_QuerySaleAndRepair_Detail", queryParams);
		}

		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("qty");
			items.Add("total");
			if (Limit.LIMIT_CHECKCOSTPRICE) 
			{
				items.Add("costtotal");
				items.Add("maoli");
			}
		}
	}
}
