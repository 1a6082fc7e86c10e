/*
 * Loads bill rows for a paged data source by running the stored procedure Web_InvoiceLoadBill with
 * the stored bill ids, the type and the current user id.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class FillDetailsDataSource : XWDbPagerDataSource
    {
        public FillDetailsDataSource(string billnumberids, string nType)
            : base(UserInfo.ConnectionString)
        {
            queryParams["billnumberids"] = billnumberids;
            queryParams["ntype"] = nType;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // With null or empty bill ids no procedure call is made, and a new DataTable with no
            // columns or rows is returned.
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("billnumberids"))) return new DataTable();
            DataTable dt = dbHelper.ExecuteProcedure("Web_InvoiceLoadBill", queryParams["billnumberids"], queryParams["ntype"], UserInfo.UserID);
            return dt;
        }
    }
}
