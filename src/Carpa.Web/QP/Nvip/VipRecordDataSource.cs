/*
 * Two pagers over QP stored procedures, each passing the current user's ID first. One lists VIP
 * disappearance details for the intday parameter; the other sums VIP data between startdate and
 * enddate.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class VipDisappearDetailDataSource : XWDbPagerDataSource
    {
        public VipDisappearDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return GetResultDataTable(dbHelper.ExecuteProcedure("QP_Web_VipDisappearDetail", new object[] { UserInfo.UserID, queryParams["intday"] }));
        }
        /// <summary>
        /// Returns the procedure's table unchanged; DoQuery sends its result through here before
        /// handing it to the pager.
        /// </summary>
        private DataTable GetResultDataTable(DataTable dataTable)
        {
            return dataTable;
        }
    }

    [Serializable]
    public class VipColligationSumDataSource : XWDbPagerDataSource
    {
        public VipColligationSumDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Parameters are positional, so the order of user ID, startdate and enddate must match
            // the procedure's.
            return dbHelper.ExecuteProcedure("QP_Web_VipColligationSum", new object[] { UserInfo.UserID, queryParams["startdate"], queryParams["enddate"] });
        }
    }
}
