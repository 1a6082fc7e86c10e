/*
 * Pages payment and receipt detail rows fetched by the stored procedure Web_QueryPayRecDetails.
 * The procedure gets the page parameters plus the current user's ID as OperatorId. DoQuery passes
 * the result through GetResultData, which blanks bill header columns on rows that repeat the
 * preceding row's billnumberid. Summary totals are requested for four money columns.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.XiWa;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Account
{
    [Serializable]
    public class PayRecDetailsXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        public PayRecDetailsXWDbPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Set after the assignment, so it overrides any OperatorId already present in
            // pageParams.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryPayRecDetails", queryParams);
            return GetResultData(dt);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalinmoney");
            items.Add("nottotalinmoney");
            items.Add("CompleteTotal");
            items.Add("npreferencemoney");
            base.AddSummaryItems(items);
        }

        public DataTable GetResultData(DataTable dt)
        {
            // An empty table is returned unchanged.
            if (dt.Rows.Count > 0)
            {
                string billnumberid = dt.Rows[0]["billnumberid"].ToString();
                // Example: billnumberid values 5, 5, 7 leave row 0 intact, blank row 1 and keep
                // row 2.
                for (int i = 1; i < dt.Rows.Count; i++)
                {
                    if (billnumberid.Equals(dt.Rows[i]["billnumberid"]))
                    {
                        dt.Rows[i]["billdate"] = DBNull.Value;//billdate
                        dt.Rows[i]["billcode"] = string.Empty;
                        dt.Rows[i]["stypeid"] = string.Empty;
                        dt.Rows[i]["btypeid"] = string.Empty;
                        dt.Rows[i]["totalinmoney"] = DBNull.Value;
                        dt.Rows[i]["nottotalinmoney"] = DBNull.Value;
                        dt.Rows[i]["npreferencemoney"] = DBNull.Value;
                    }
                    // Updated on every row, so only adjacent repeats are blanked.
                    billnumberid = dt.Rows[i]["billnumberid"].ToString();
                }
                return dt;
            }
            return dt;
        }
    }
}
