/*
 * Pages the sale account query for the current operator. The constructor renames request fields to
 * the procedure's parameter names. DoQuery gets rows from a switched report executor, or else from
 * the stored procedure Web_QueryAccountSaleNew. AddSummaryItems names the columns the pager
 * totals, adding the second-currency set only when a currency id is given or foreign currency is
 * off.
 */
using CarpaServer.Help;
using System;

namespace CarpaServer.Account
{
    [Serializable]
    public class BillDzCxDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public BillDzCxDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's hash object is kept as the query parameters, so the keys set below are
            // added to that same object; issale holds ntype as a string.
            this.queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["chrjsStyle"] = queryParams["jsfs"];
            queryParams["chrjsState"] = queryParams["jszt"];
            queryParams["chvSelBill"] = queryParams["billtype"];
            queryParams["issale"] = queryParams["ntype"].ToString();
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            bool normal = false;
            System.Data.DataTable dt = null;

            try
            {
                // C04008 is tried before C04009. If neither switch is on, a call throws, or Exec
                // returns null, the same procedure runs on the pager's own dbHelper.
                if (ReportSwitchHelper.Switch("C04008"))
                    dt = ReportSwitchHelper.Exec("C04008", "Web_QueryAccountSaleNew", queryParams, true);
                else if (ReportSwitchHelper.Switch("C04009"))
                    dt = ReportSwitchHelper.Exec("C04009", "Web_QueryAccountSaleNew", queryParams, true);
                else normal = true;
            }
            catch { normal = true; }

            if (normal || dt == null)
                return dbHelper.ExecuteProcedure("Web_QueryAccountSaleNew", queryParams);
            else return dt;

        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("totalqty");
            items.Add("totalmoney");
            items.Add("preferencemoney");
            items.Add("completegoodqty");
            items.Add("completetotal");
            items.Add("nocompletegoodqty");
            items.Add("nocompleteTotal");
            items.Add("allcosttotal");
            items.Add("chargeofftotal");
            // A non-zero cid, or foreign currency being off, adds the five n-prefixed totals;
            // otherwise only the nine base columns are totalled.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("ntotalmoney");
                items.Add("npreferencemoney");
                items.Add("ncompletetotal");
                items.Add("nnocompleteTotal");
                items.Add("nchargeofftotal");
            }
        }
    }
}
