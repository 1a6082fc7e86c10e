/*
 * Gives a pageable list of cash and bank records. The constructor keeps the page parameters,
 * DoQuery hands them with the pager's DbHelper to CashBankHelper, and AddSummaryItems names the
 * five money columns to total.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Script.Functions;
using Carpa.XiWa.Script;
namespace CarpaServer.Account
{
    [Serializable]
    public class CashBankDataSource : XWDbPagerDataSource
    {
        public CashBankDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            CashBankHelper cashBankHelper = new CashBankHelper(dbHelper);
            // The parameters stored by the constructor are passed on as they are; this class adds
            // no keys of its own.
            return cashBankHelper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
            items.Add("totalinmoney_ar");
            items.Add("totalmoney_ar");
            items.Add("totalinmoney_ap");
            items.Add("totalmoney_ap");
        }
    }
}
