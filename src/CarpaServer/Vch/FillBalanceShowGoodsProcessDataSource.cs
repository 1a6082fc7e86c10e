/*
 * Lists goods rows for a balance fill. It runs a stored procedure with the goods bill id, money
 * bill id and goods bill type taken from the page parameters. For three bill types it flips the
 * sign of quantities and totals, and it registers those four columns as summary items.
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;

namespace CarpaServer.Vch{
    [Serializable]
    public class FillBalanceShowGoodsProcessDataSource : XWDbPagerDataSource {
        public FillBalanceShowGoodsProcessDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString) {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper) {
            dbHelper.AddParameter("BillNumberId", queryParams["goodsbillnumberid"]);
            dbHelper.AddParameter("MBillNumberId", queryParams["moneybillnumberid"]);
            // Falls back to an empty string when goodsbilltype is absent.
            dbHelper.AddParameter("pagebilltype", queryParams.GetValue<string>("goodsbilltype", ""));
            DataTable result = dbHelper.ExecuteProcedure("Web_GetBalanceGoodread");
            for (int i = 0, count = result.Rows.Count; i < count; i++) {
                // For bill types 6, 45 and 46, every row is negated, so a qty of 5 becomes -5 and
                // a completetotal of -12.5 becomes 12.5.
                if ((int)queryParams["goodsbilltype"] == 6 || (int)queryParams["goodsbilltype"] == 45 || (int)queryParams["goodsbilltype"] == 46) {
                    result.Rows[i]["qty"] = -1 * (decimal)result.Rows[i]["qty"];
                    result.Rows[i]["totalmoney"] = -1 * (decimal)result.Rows[i]["totalmoney"];
                    result.Rows[i]["completeqty"] = -1 * (decimal)result.Rows[i]["completeqty"];
                    result.Rows[i]["completetotal"] = -1 * (decimal)result.Rows[i]["completetotal"];
                }
            }
            return result;
        }

        public override void AddSummaryItems(SummaryItemCollection items) {
            items.Add("qty");
            items.Add("totalmoney");
            items.Add("completeqty");
            items.Add("completetotal");
        }
    }
}
