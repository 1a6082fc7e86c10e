/*
 * Pages a detail list from the Web_QueryDepartmentBTypeDetail procedure and adds a lefttotal
 * column holding a running balance that starts from the caller's pretotal, with artotal and
 * aptotal summed in the footer.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Linq.Properties;

namespace CarpaServer.Account
{
    [Serializable]
    public class DepYfCxDwDetailDataSource : XWDbPagerDataSource
    {
        public DepYfCxDwDetailDataSource(IHashObject pageParams, decimal pretotal)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // pretotal is kept only in the parameters, and DoQuery reads it back from there as the
            // opening balance.
            queryParams["pretotal"] = pretotal;
            queryParams["showredword"] = "1";
            queryParams["sortfield"] = "b.billdate";
            queryParams["sorttype"] = "desc";
            queryParams["Type"] = 2;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentBTypeDetail", queryParams);
            decimal total = new decimal(0);
            decimal pretotal = System.Convert.ToDecimal(queryParams["pretotal"]);
            dt.Columns.Add("lefttotal", typeof(decimal));
            // The balance builds up in the order the rows come back: with pretotal 100, rows
            // (aptotal 50, artotal 20) then (0, 10) give lefttotal 130 and then 120; the casts
            // need both columns to hold non-null decimals.
            foreach (DataRow dr in dt.Rows)
            {
                total = total+(decimal)dr["aptotal"]-(decimal)dr["artotal"];
                dr["lefttotal"] = pretotal + total;
            }
            return dt;
        }
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("artotal");
            items.Add("aptotal");
        }
    }
}
