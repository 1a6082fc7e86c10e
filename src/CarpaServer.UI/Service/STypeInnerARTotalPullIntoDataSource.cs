/*
 * Serves one page source that, for the stypeid in the page parameters, lists each matching
 * SType_InnerARTotal row's stypeid with its InnerARTotal00 value sign-flipped, using the logged-in
 * user's connection.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Service
{
    [Serializable]
    public class STypeInnerARTotalPullIntoDataSource : XWDbPagerDataSource
    {
        public STypeInnerARTotalPullIntoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = @" SELECT a.stypeid as TypeId,-InnerARTotal00 AS InnerARTotal00 FROM dbo.SType_InnerARTotal a WHERE a.STypeId2=@stypeid ";

            // A missing stypeid binds an empty string, so only rows whose STypeId2 is empty match.
            dbHelper.AddParameter("@stypeid", queryParams.GetValue<string>("stypeid", string.Empty));

            return dbHelper.ExecuteSQL(sql);
        }
    }
}
