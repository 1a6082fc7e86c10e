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
            string objA = base.PageParams["etypeid"].ToString();
            base.Context["etypeid"] = objA;
            string str2 = base.PageParams["usercode"].ToString() ?? string.Empty;
            string str3 = base.PageParams["fullname"].ToString() ?? string.Empty;
            IHashObject obj4 = new HashObject();
            obj4["etypeid"] = base.PageParams["etypeid"];
            obj4["containAdmin"] = false;
            obj4["containSelf"] = false;
            obj4["optype"] = base.PageParams.GetValue<string>("optype") == "POS操作员" ? "2" : "1";
            obj4["currentUserID"] = base.PageParams["etypeid"];
            base.Context["dataSource"] = new UserConfigBasePagerSourceNeW(obj4);
            base.Context["sysCount"] = 5;
            base.Context["notpos"] = !(base.PageParams.GetValue<string>("optype") == "POS操作员");
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                OperatorHelper helper2 = new OperatorHelper(helper);
                base.Context["name"] = helper2.GetOperatorName(objA);
            }
        }

        [WebMethod]
        public void Save(HashObject data)
        {
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                CopyRightNewHelper helper2 = new CopyRightNewHelper(helper);
                helper2.Copy(data["etypeid"].ToString(), data["idList"].ToString());
                Limit.InvalidateCache();
                UserInfo.InvalidateCache();
            }
        }
    }
}
