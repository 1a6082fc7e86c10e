/*
 * Supplies paged rows for the account balance table by running the stored procedure
 * Web_QueryAcBalanceType on the current user's connection, keeping the given page parameters for
 * the base pager.
 */
using System;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    /// <summary>
    /// 科目结余表
    /// </summary>
    [Serializable]
    public class AcBalanceTypeDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public AcBalanceTypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        { 
            this.queryParams = pageParams;
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_QueryAcBalanceType");

            return dt;
        }
    }
}
