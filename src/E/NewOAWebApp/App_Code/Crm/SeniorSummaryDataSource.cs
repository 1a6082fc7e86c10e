/*
 * Runs the stored procedure spCRM_ScheduleListAll with the date range, title and content from a
 * SummaryParam plus the current user ID. It returns the procedure's table to the
 * XWDbPagerDataSource base.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Crm
{
    [Serializable]
    public class SeniorSummaryDataSource : Carpa.XiWa.Script.XWDbPagerDataSource<SummaryParam>
    {
        public SeniorSummaryDataSource(string strConn,SummaryParam param)
            : base(strConn)
        {
            // DoQuery reads queryParams later, so the parameter object set here is its only source
            // of filters.
            queryParams=param;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            dbHelper.AddParameter("@chvStartDate", queryParams.dateFrom);
            dbHelper.AddParameter("@chvEndDate", queryParams.dateTo);
            // The user ID comes from UserInfo, not from queryParams.
            dbHelper.AddParameter("@chvETypeID", UserInfo.UserID);
            dbHelper.AddParameter("@chvTitle", queryParams.title);
            dbHelper.AddParameter("@chvContent", queryParams.content);
            // Always sent as 1; no SummaryParam field changes it.
            dbHelper.AddParameter("@Flag", 1);
            DataTable newTable = dbHelper.ExecuteProcedure("spCRM_ScheduleListAll");
            return newTable;
        }
    }
}
