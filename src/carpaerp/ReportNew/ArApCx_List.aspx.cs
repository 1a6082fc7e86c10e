/*
 * Pages the receivable/payable list for the current operator. It fills default parameters, calls
 * the stored procedure Gp_qrWl30625, and tells the pager which columns to total.
 */
using System;
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.Utility;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApCx_ListDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
	{
		public ArApCx_ListDataSource(Carpa.Web.Script.IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
            // A flag of "a" gives ntype 1 and any other flag gives 2; DoQuery sets it again the
            // same way before the call.
            queryParams["ntype"] = (queryParams["flag"].ToString() == "a" ? 1 : 2);
        }
			
		protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
		{
			//散客客户类型编码为5个0
			string strbtypeid= "00000";
			// The flags are tested in the order all, b, g, and the first true one picks the code,
			// so all=true with b=true still gives 00000; with none set the code stays 00000.
			if(queryParams.GetValue<bool>("all",false))
			{
				strbtypeid ="00000";
			}
			else if(queryParams.GetValue<bool>("b",false))
			{
				strbtypeid = "00001";
			}
			else if(queryParams.GetValue<bool>("g",false))
			{
				strbtypeid = "00002";
			}
			queryParams.CheckSetValue("stypeid","");
			// A btypeid from the request always wins; the chosen code is used only when that value
			// is null or empty.
			if(string.IsNullOrEmpty(queryParams.GetValue<string>("btypeid")))queryParams["btypeid"] = strbtypeid;
			queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["ntype"] = (queryParams["flag"].ToString() == "a" ? 1 : 2);
            queryParams.CheckSetValue("etypeid","");
			return dbHelper.ExecuteProcedure("Gp_qrWl30625",queryParams);
		}
		
		public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
		{
			items.Add("total00");
			items.Add("bqaddtotal");
			items.Add("bqrectotal");
			items.Add("qmtotal");
            // With no cid and foreign currency on, the four n-prefixed totals are left out, while
            // limitartotal and arlimit are always added.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("ntotal00");
                items.Add("nbqaddtotal");
                items.Add("nbqrectotal");
                items.Add("nqmtotal");
            }
            items.Add("limitartotal");
            items.Add("arlimit");
        }
	}
}
