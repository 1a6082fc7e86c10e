/*
 * Serves the application-report page. On initialization the page service puts a paged data source
 * in the page context. That data source looks up API application bills that match both a licence
 * code and a bill code. The constructor takes the page parameters and adds the current user as
 * operatorid. DoQuery then reads bizlinecensecode and billcode from those parameters, binds them
 * as SQL parameters and returns the matching rows.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Data;
using Carpa.XiWa.Script;


namespace CarpaServer.APIBill
{
    public class API_ApplicationReportService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["ApplicationReportPageDataSource"] = new ApplicationReportServicePageData(PageParams);
        }
    }

    [System.Serializable]
    public class ApplicationReportServicePageData : XWDbPagerDataSource
    {

        public ApplicationReportServicePageData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the page parameter object itself, so the operatorid entry
            // written next lands in that same object.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The left join keeps bills whose auditor has no employee row, and auditorname is null
            // for those. Null bill codes and secrets come back as empty strings. BillState 0, 1
            // and 2 become text, and any other value gives null because the CASE has no ELSE.
            string strSql = @" SELECT a.BillNumberId,isnull(a.BillCode,'') as APPID,a.ContactName,a.ContactNum,a.BizLinecenseCode,a.SubmitDate,
                                                CASE WHEN a.BillState =0 THEN '未审核'
                                                     WHEN a.BillState=1 THEN '已审核'
                                                     WHEN a.BillState=2 THEN '已拒绝'
                                                     END AS BillState,
                                                 a.Auditor,
                                                 e.FullName AS auditorname,
                                                 a.AuditDate,
                                                 ISNULL(APPSecret,'')  AS APPSecret            
                                                 FROM  APIApplicationBill a
                                                 left JOIN dbo.employee e ON e.typeid=a.Auditor
 
                                                 WHERE a.BizLinecenseCode=@bizlinecensecode AND a.BillCode=@billcode";
            // A missing key binds an empty string. The equality filter then matches only rows
            // whose stored value is empty; it does not return every bill.
            dbHelper.AddParameter("@bizlinecensecode", queryParams.GetValue<string>("bizlinecensecode",string.Empty));
            dbHelper.AddParameter("@billcode", queryParams.GetValue<string>("billcode", string.Empty));
            DataTable dt = dbHelper.ExecuteSQL(strSql);
            return dt;
        }
    }
}
