/*
 * Runs the stored procedure UFO_QueryBillDetail as a paged data source, using four values taken
 * from the page parameters. The constructor stores the parameters, and DoQuery binds them to the
 * helper it is given.
 */
namespace CarpaServer.UFO
{
    using Carpa.Web.Script;
    using System;
    using System.Collections.Generic;
    using System.Data;

    [Serializable]
    public class UFO_FunctionBillDetailSource : DbPagerDataSource
    {
        public UFO_FunctionBillDetailSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (AppUtils.CreateDbHelper())
            {
                // Each of the four keys is required: a missing key throws KeyNotFoundException,
                // and a null value throws NullReferenceException on ToString.
                dbHelper.AddParameter("@functionCode", ((IDictionary<string, object>) this.queryParams)["functionCode"].ToString());
                dbHelper.AddParameter("@stypeid", ((IDictionary<string, object>) this.queryParams)["stypeid"].ToString());
                dbHelper.AddParameter("@begindate", ((IDictionary<string, object>) this.queryParams)["begindate"].ToString());
                dbHelper.AddParameter("@enddate", ((IDictionary<string, object>) this.queryParams)["enddate"].ToString());
                return dbHelper.ExecuteProcedure("UFO_QueryBillDetail");
            }
        }
    }
}
