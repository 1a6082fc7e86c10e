/*
 * Pager source that stamps the logged-in user as OperatorID when it is built and hands the whole
 * query to OnShelvesCaoGaoDataSourceHelper, using the pager's DbHelper.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class OnShelvesCaoGaoDataSource : XWDbPagerDataSource
    {
        public OnShelvesCaoGaoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Set after the page params are taken, so this overwrites any OperatorID the caller
            // passed.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            OnShelvesCaoGaoDataSourceHelper helper = new OnShelvesCaoGaoDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
