/*
 * Pages the results of the stored procedure Web_QueryNotCompeletJsArAp on the current user's
 * connection. It passes the page's parameters with OperatorID set to the logged-in user. It
 * registers eight columns, plain and n-prefixed pairs, as summary items.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Account
{
    #region NotCompeletJsArApPageDataSource
    [Serializable]
    public class NotCompeletJsArApPageDataSource : XWDbPagerDataSource
    {
        
        public NotCompeletJsArApPageDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // OperatorID is written after the page parameters are taken, so it replaces any
            // OperatorID the page itself sent.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("fs");
            items.Add("nfs");
            items.Add("yjs");
            items.Add("nyjs");
            items.Add("wjs");
            items.Add("nwjs");
            items.Add("preferencemoney");
            items.Add("npreferencemoney");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryNotCompeletJsArAp", queryParams);
        }
    }
    #endregion


}
