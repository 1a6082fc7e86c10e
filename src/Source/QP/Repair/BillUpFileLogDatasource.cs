/*
 * Pages the bill attachment log. The constructor sets user and filter keys, and each DoQuery then
 * adds a fresh end date and a bill index flag before running QP_WEB_BillUpFileLog.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 单据附件报表
    /// </summary>
    [Serializable]
    public class BillUpFileLogDatasource : XWDbPagerDataSource
    {

        public BillUpFileLogDatasource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These four assignments replace any caller values, so the start date is always the
            // system start date and both employee filters are empty.
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["startdate"] = SysData.SysStartDate;
            queryParams["EtypeId"] = "";
            queryParams["fileupetypeid"] = "";
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // The end date is taken at query time, so each page fetch includes attachments up to
            // that moment.
            queryParams["enddate"] = DateTime.Now;
            // billindextype is "1" only when AppUtils.CheckExists matches billtype, which defaults
            // to empty, against the list 300,301, and "0" otherwise.
            queryParams["billindextype"] = AppUtils.CheckExists(queryParams.GetValue<string>("billtype", ""), "300,301") ? "1" : "0";
            return dbHelper.ExecuteProcedure("QP_WEB_BillUpFileLog", queryParams);
        }
    }
}
