/*
 * Pages report-selector rows from the Web_ReportSelector stored procedure: the constructor keeps
 * the page's parameter object as queryParams and adds the current user's ID, and DoQuery hands
 * that same object to the procedure.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa;
using Carpa.Data.Common;
using CarpaServer.Web.Report;
using System.Web.Script.Serialization;

namespace CarpaServer.ReportSelectorBase
{
    [Serializable]
    public class RSCtypeSelectorDs : XWDbPagerDataSource
    {
        #region Constructor
        public RSCtypeSelectorDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            queryParams = pageParams;
            // This writes the key into the caller's own parameter object, because queryParams now
            // refers to it.
            queryParams["operatorid"] = UserInfo.UserID;

        }
        #endregion

        #region Implements private override void XDataSource
        //执行查询
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_ReportSelector", queryParams);
            return dt;


        }

        #endregion
    }
}
