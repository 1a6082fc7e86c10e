/*
 * Provides a paged data source for print records that calls Web_PrintRecord in one of two modes,
 * chosen by the summary parameter. In detail mode the bill filters from the page are passed with
 * defaults. In summary mode fixed values are sent and the text filters are left out.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 打印记录dataSourse
    /// </summary>
    [Serializable]
    public class PrintRecordDataSource : XWDbPagerDataSource
    {
        public PrintRecordDataSource (IHashObject pageParams)

            : base (UserInfo.ConnectionString)
        {
            queryParams                    = pageParams;
            queryParams ["chvOperatorID"]  = UserInfo.UserID;
        }

        // 实际查询方法
        protected override DataTable DoQuery (DbHelper dbHelper)
        {
            // Only the exact string "true" selects summary mode; a missing value or any other
            // value, such as "True", gives detail mode.
            if (queryParams.GetValue<string> ("summary", "") != "true")
            {
                // A missing billtype or billnumberid defaults to "-1", the same value the summary
                // branch sends.
                string billType         = queryParams.GetValue<string> ("billtype",  "-1");
                string billNumberId     = queryParams.GetValue<string> ("billnumberid", "-1");
                // With no null-free default, an absent billstate reaches the procedure as a null
                // @BillState.
                string billState        = queryParams.GetValue<string> ("billstate", null);
                // A fresh helper is created and disposed after the procedure returns its table;
                // the dbHelper argument is not used.
                using (DbHelper helper = AppUtils.CreateDbHelper ())
                {
                    helper.AddParameter("@SUMMARY",    "0");
                    helper.AddParameter ("@billnumberid", billNumberId);
                    helper.AddParameter ("@billtype",     billType);
                    helper.AddParameter ("@BillState",    billState);
                    helper.AddParameter ("@BillCode",     queryParams.GetValue<string> ("billcode",     ""));
                    helper.AddParameter ("@PrintEtype",   queryParams.GetValue<string>("printetype",    ""));
                    helper.AddParameter ("@IPAddress",    queryParams.GetValue<string> ("ipaddress",    ""));
                    helper.AddParameter("@BillTypeName", queryParams.GetValue<string>("billtypename", ""));
                    return helper.ExecuteProcedure("Web_PrintRecord");
                }
            }
            else
            {
                using (DbHelper helper = AppUtils.CreateDbHelper())
                {
                    // Only four parameters are sent here, so BillCode, PrintEtype, IPAddress and
                    // BillTypeName are not passed in summary mode.
                    helper.AddParameter("@SUMMARY","1");
                    helper.AddParameter("@billnumberid", "-1");
                    helper.AddParameter("@billtype", "-1");
                    helper.AddParameter("@BillState", null);
                    return helper.ExecuteProcedure("Web_PrintRecord");
                } 
            }
        }
    }
}
