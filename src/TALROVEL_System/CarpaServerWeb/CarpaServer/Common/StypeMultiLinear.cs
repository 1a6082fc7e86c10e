/*
 * Pages rows from the stored procedure Web_IsVerifyStype, passing along the caller's page
 * parameters with the logged-in user's ID added as operatorid.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
   
    [Serializable]
    public class StypeMultiLinearDataSource : XWDbPagerDataSource
    {
        public StypeMultiLinearDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // queryParams refers to the caller's pageParams object, so operatorid is also written
            // into that object. It is set once, when the data source is built.
            this.queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (DbHelper dbHelper1 = AppUtils.CreateDbHelper())
            {
                return dbHelper1.ExecuteProcedure("Web_IsVerifyStype", queryParams);
            }
        }
    }
}
