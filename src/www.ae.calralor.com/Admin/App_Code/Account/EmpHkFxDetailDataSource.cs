/*
 * Gives a pageable money detail list per employee from the Web_QueryMoneyETypeDetail stored
 * procedure. The constructor copies the page parameters and adds sort, unite, operator and expense
 * settings. DoQuery runs the procedure and zeroes the money of some bill types. AddSummaryItems
 * adds the foreign-currency totals only in some cases.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Script.Functions;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class EmpHkFxDetailDataSource : XWDbPagerDataSource
	{
        public EmpHkFxDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // An empty sort string is always sent, replacing any szOrderBy the caller passed.
            queryParams["szOrderBy"] = "";
            // The flag is sent as the string "1" or "0", not as a bool.
            queryParams["ifUnite"] = UserConfig.BtypeAll ? "1" : "0";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["expensetoar"] = SysData.expensetoar;
        }
        
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            int total = DigitConfig.GetRountDigit(DigitType.Total);
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyETypeDetail", queryParams);
            string scurr = "";
            foreach (DataRow dr in dt.Rows)
            {
                scurr = dr["billtype"].ToString();
                // Rows of bill type 115 or 116 stay in the result, but both of their totals are
                // set to zero, so they count as zero in totalmoney and ntotalmoney.
                if (AppUtils.ListContains("115,116", scurr)) 	//进销存费用单的记录!!
                {
                    dr["totalmoney"] = "0"; //本币
                    dr["ntotalmoney"] = "0"; //外币
                }
            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
            items.Add("othertotal");
            items.Add("hk");
            items.Add("preferencemoney");
            items.Add("artotal");
            items.Add("aptotal");
            // The n-prefixed totals are added when cid is nonzero or foreign currency is off. For
            // example, with cid 0 and IsForeignCurrency true, only the six base totals appear.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("ntotalmoney");
                items.Add("nothertotal");
                items.Add("nhk");
                items.Add("npreferencemoney");
                items.Add("nartotal");
                items.Add("naptotal");
            }
        }
	}
}
