/*
 * Serves a paged detail query whose rows come from AccountTimeDetailDataSourceHelper, run on the
 * database helper the pager base class passes in, with the request parameters plus the current
 * user's ID; the grid totals three of the returned columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Web;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using Carpa.Web.Script.DbInterfaces;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data.Common;
using LitJson;
namespace CarpaServer.Account
{
    [Serializable]
    public class AccountTimeDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public AccountTimeDetailDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The request's parameter object is stored by reference, so adding OperatorID below
            // also changes the caller's object.
            this.queryParams = pageParams;

            this.queryParams["OperatorID"] = UserInfo.UserID;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            AccountTimeDetailDataSourceHelper helper = new AccountTimeDetailDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("goodstotal");
            items.Add("sum_total");
            items.Add("leftmoney");
        }
    }
}
