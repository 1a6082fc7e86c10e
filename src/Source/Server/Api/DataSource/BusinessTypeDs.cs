/*
 * Feeds a paged business-type selector from the stored procedure Web_OtherBillBusiNessType. The
 * constructor fills in the page parameters, and DoQuery passes them through the supplied DbHelper.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;


namespace CarpaServer.Common
{
    [Serializable]
    public class BusinessTypeDs : XWDbPagerDataSource
    {
        public BusinessTypeDs(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // Each key is written back so the procedure always receives it. filter and flag
            // default to an empty string, and stockin, stockout and stock default to 1. typename
            // is kept as read and can be null. OperatorID is set to the current user.
            queryParams = pageParams;
            ((IDictionary<string, object>)queryParams)["typename"] = queryParams.GetValue<string>("typename");
            ((IDictionary<string, object>)queryParams)["filter"] = queryParams.GetValue<string>("filter", "");
            ((IDictionary<string, object>)queryParams)["flag"] = queryParams.GetValue<string>("flag", "");
            ((IDictionary<string, object>)queryParams)["stockin"] = queryParams.GetValue<int>("stockin", 1);
            ((IDictionary<string, object>)queryParams)["stockout"] = queryParams.GetValue<int>("stockout", 1);
            ((IDictionary<string, object>)queryParams)["stock"] = queryParams.GetValue<int>("stock", 1);
            ((IDictionary<string, object>)queryParams)["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_OtherBillBusiNessType", queryParams);
        }


    }
}
