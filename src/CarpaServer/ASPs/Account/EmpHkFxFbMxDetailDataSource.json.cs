/*
 * Serves a paged grid from the Web_MoneyEtypeXiangDetail procedure and totals its sum_total
 * column. The constructor only adds the current user's ID and a blank ordering value to the
 * request parameters, and DoQuery returns the procedure's table untouched.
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
using LitJson;
namespace CarpaServer.Account
{
    [Serializable]
    public class EmpHkFxFbMxDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public EmpHkFxFbMxDetailDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            this.queryParams["OperatorId"] = UserInfo.UserID;
            // szOrderBy is always sent empty, so any value the request carried under that key is
            // replaced.
            this.queryParams["szOrderBy"] = "";
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("Web_MoneyEtypeXiangDetail", this.queryParams);
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_total");
        }
    }
}
