/*
 * Serves a login-required page of VIP SMS templates: Initialize stores a paged source in
 * Context["list"] that runs Web_QueryVipSMSTemplateList with the current user ID, and
 * doSetDefaultBySmsId runs Gp_UpdateVipSMSTemplateDefault and then returns the first row the list
 * procedure yields.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using System.Data;
using Carpa.XiWa.Script;


namespace CarpaServer.Service
{
    [NeedLogin]
    public class VipSMSTemplateListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["list"] = new VIPSMSTemplateData(PageParams);
        }

        [WebMethod]
        public IHashObject doSetDefaultBySmsId(int smsId)
        {
            IHashObject hashData = new HashObject();
            hashData["smsid"] = smsId;
            hashData["opertiorid"] = UserInfo.UserID;
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // The update runs before the select, so the returned row reflects the new default;
                // both procedures get the same smsid and opertiorid.
                db.ExecuteNonQueryProcedure("Gp_UpdateVipSMSTemplateDefault", hashData);
                IList<IHashObject> dataItemByVipSMSTemplate = db.ProcedureSelect("Web_QueryVipSMSTemplateList", hashData);

                return dataItemByVipSMSTemplate[0];
            }
        }
    }

    [Serializable]
    public class VIPSMSTemplateData : XWDbPagerDataSource
    {
        public VIPSMSTemplateData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on every query, so it overrides any opertiorid passed in through the page
            // parameters.
            this.queryParams["opertiorid"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryVipSMSTemplateList", this.queryParams);
        }
    }
}
