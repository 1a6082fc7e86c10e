/*
 * Supplies the template picker for batch SMS sends to members. The page service registers a paged
 * data source whose query returns every SMSInfo_Template row with TorlenorSmsTemplateStatus 0. The
 * constructor records the operator in the page parameters, but the query uses no parameters.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;


namespace CarpaServer.TorlenorSms
{
    public class SmsVipBatchSendSelectTemplateService:PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["SmsVipBatchSendSelectTemplateDataSource"] = new SmsVipBatchSendSelectTemplateDataSource(PageParams);
        }
    }


    [System.Serializable]
    public class SmsVipBatchSendSelectTemplateDataSource : XWDbPagerDataSource
    {
        public SmsVipBatchSendSelectTemplateDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string strSql = string.Format(@"SELECT * From SMSInfo_Template WHERE TorlenorSmsTemplateStatus = 0");
            // string.Format has no placeholders here, so the SQL text is used as written.
            return AppUtilsFunction.ExecuteSQL(strSql);
        }
    }
}
