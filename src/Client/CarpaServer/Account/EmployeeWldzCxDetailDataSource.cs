/*
 * Paged employee statement detail. The constructor fixes sorting to bill date descending, sets the
 * operator and sets showredword to "0". DoQuery runs Web_QueryEmployeeWldzDetail and then adds the
 * running-balance columns ye and nye. These are computed row by row from the opening balances
 * pretotal and npretotal.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [System.Serializable]
    public class EmployeeWldzCxDetailDataSource : XWDbPagerDataSource
    {
        public EmployeeWldzCxDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["sortfield"] = "bil.billdate";
            this.queryParams["sorttype"] = "desc";
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["showredword"] = "0";
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable result = AppUtilsFunction.ExecuteProcedure("Web_QueryEmployeeWldzDetail", queryParams);
            decimal paneUnitPrice=0;
            // pretotal and npretotal are read from queryParams with no default, so the caller must
            // supply them.
            decimal total = Convert.ToDecimal(this.queryParams["pretotal"]);


            decimal nye = 0;
            decimal npreTotal = Convert.ToDecimal(this.queryParams["npretotal"]);

            result.Columns.Add("ye", typeof(decimal));
            result.Columns.Add("nye", typeof(decimal));

            // Balances build up in the order the procedure returns rows, so that order decides
            // each row's running balance.
            foreach (DataRow dr in result.Rows)
            {
                
                // Each balance is the previous one plus addtotal minus rectotal. For example, an
                // opening of 100 with 50 added and 30 received gives ye 120, and the next row
                // builds on 120.
                paneUnitPrice = Convert.ToDecimal(dr["addtotal"]) - Convert.ToDecimal(dr["rectotal"]);
                total += paneUnitPrice;
                dr["ye"] = total;

                nye = Convert.ToDecimal(dr["naddtotal"]) - Convert.ToDecimal(dr["nrectotal"]);
                npreTotal += nye;
                dr["nye"] = npreTotal;

            }
            return result;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("addtotal");
            items.Add("rectotal");
            // naddtotal and nrectotal are summed only when cid is non-zero or foreign currency is
            // off.
            if (queryParams.GetValue("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("naddtotal");
                items.Add("nrectotal");
            }
        }
    }
}
