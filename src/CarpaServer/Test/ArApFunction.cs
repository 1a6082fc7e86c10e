/*
 * Serves a paged query. It sets Flag to Q in the page parameters, takes its rows from
 * ArApFunction.doArApQueryResultTest, and sums nTotal.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using System.Data.SqlClient;
using AjaxPro;
using Carpa.Web;

namespace CarpaServer.Test
{
    [Serializable]
    public class ArApQueryTestDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public ArApQueryTestDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Flag is set after the caller's parameters are taken, so any Flag the caller sent is
            // replaced by Q.
            queryParams["Flag"] = "Q";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return CarpaServer.Test.ArApFunction.doArApQueryResultTest(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("nTotal");
        }
    }
}
