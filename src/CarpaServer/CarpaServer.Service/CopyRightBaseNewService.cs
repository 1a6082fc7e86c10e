namespace CarpaServer.Service
{
    using Carpa.Web;
    using Carpa.Web.Ajax;
    using Carpa.Web.Script;
    using CarpaServer.QP.Service;
    using CarpaServer.Utils;
    using Newtonsoft.Json;
    using System.Data;

    [NeedLogin]
    public class CopyRightBaseNewService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            string etypeId = base.PageParams["etypeid"].ToString();
            base.Context["etypeid"] = etypeId;
            string usercode = base.PageParams["usercode"].ToString() ?? string.Empty;
            string fullname = base.PageParams["fullname"].ToString() ?? string.Empty;
            IHashObject userParams = new HashObject();
            userParams["etypeid"] = base.PageParams["etypeid"];
            userParams["containAdmin"] = false;
            userParams["containSelf"] = false;
            // The "POS操作员" label maps to optype "2" and any other value to "1"; notpos is the
            // opposite of that same test.
            userParams["optype"] = base.PageParams.GetValue<string>("optype") == "POS操作员" ? "2" : "1";
            userParams["currentUserID"] = base.PageParams["etypeid"];
            base.Context["dataSource"] = new UserConfigBasePagerSourceNeW(userParams);
            base.Context["sysCount"] = 5;
            base.Context["notpos"] = !(base.PageParams.GetValue<string>("optype") == "POS操作员");
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                OperatorHelper operatorHelper = new OperatorHelper(helper);
                base.Context["name"] = operatorHelper.GetOperatorName(etypeId);
            }
        }

        [WebMethod]
        public void Save(HashObject data)
        {
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                CopyRightNewHelper copyRightHelper = new CopyRightNewHelper(helper);
                copyRightHelper.Copy(data["etypeid"].ToString(), data["idList"].ToString());
                // Both caches are cleared after the copy so that later reads load the copied
                // settings.
                Limit.InvalidateCache();
                UserInfo.InvalidateCache();
            }
        }
    }
}
