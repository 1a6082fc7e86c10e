/*
 * Builds a paged data source that stamps the current user as "OperatorID" on the caller's
 * parameters and delegates the query to InnerArQueryDetailDataSourceHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class InnerArQueryDetailDataSource : XWDbPagerDataSource
    {
        public InnerArQueryDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // IHashObject is an interface, so queryParams refers to the caller's object, and the
            // writes below also change pageParams.
            queryParams = pageParams;
            queryParams["showredword"] = "0";
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            InnerArQueryDetailDataSourceHelper helper = new InnerArQueryDetailDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
