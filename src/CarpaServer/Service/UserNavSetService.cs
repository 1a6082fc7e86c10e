/*
 * Prepares and saves an operator's navigation page settings. Initialize reads both setting sets
 * through UserNavSetHelper and copies the content values into the navigation object under the
 * page's own key names. It then puts that object, hint texts and three report lists into Context.
 * SaveConfig sends the posted values to the Gp_SaveUserNavSet procedure.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.NavUrl;
using CarpaServer.Utils;

namespace CarpaServer.Service
{
    [NeedLogin]
    public class UserNavSetService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();

            // Both reads use the same etypeid page parameter, defaulting to an empty string when
            // it is absent.
            IHashObject pds = UserNavSetHelper.getUserNavSet(PageParams.GetValue<string>("etypeid", ""));
            IHashObject pds2 = UserNavSetHelper.getUserNavContentSet(PageParams.GetValue<string>("etypeid", ""));
            //tb5表目前没控制
            pds["cygncd"] = true;
            // Content values are copied under new keys: business to jyqk, alarm to bjb, viewrepN
            // to kshbbN and repNvalue to bbN.
            pds["jyqk"] = pds2["business"].ToString();
            pds["bjb"] = pds2["alarm"].ToString();
            pds["kshbb1"] = pds2["viewrep1"].ToString();
            pds["bb1"] = pds2["rep1value"].ToString();
            pds["kshbb2"] = pds2["viewrep2"].ToString();
            pds["bb2"] = pds2["rep2value"].ToString();
            pds["kshbb3"] = pds2["viewrep3"].ToString();
            pds["bb3"] = pds2["rep3value"].ToString();
            // Only one of rad1 and rad2 is set; the other key is absent. A missing content row
            // leaves mulrange at "0", which selects rad1.
            if (pds2["mulrange"].ToString() == "1" || pds2["mulrange"].ToString() == "0")
            {
                pds["rad1"] = "1";
            }
            else
            {
                pds["rad2"] = "1";
            }


            Context["pds"] = pds;

            // Both hints are empty strings unless IfSType is set.
            Context["hint"] = (SysData.IfSType) ? "分支机构多级权限范围默认严格控制；其他" : "";
            Context["ifstype"] = SysData.IfSType;
            Context["jyhint"] = (SysData.IfSType) ? "(分支机构除外)" : "";
            // Each report list and its stored selection come from NavUtils by list number 1 to 3.
            Context["list1"] = NavUtils.getList("1");
            Context["list1value"] = NavUtils.getListValue("1", "rep1value");
            Context["list2"] = NavUtils.getList("2");
            Context["list2value"] = NavUtils.getListValue("2", "rep2value");
            Context["list3"] = NavUtils.getList("3");
            Context["list3value"] = NavUtils.getListValue("3", "rep3value");
        }

        #region 业务方法
        [WebMethod]
        public void SaveConfig(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Posted keys differ from the ones Initialize sends. Navigation codes and cygncd,
                // jyqk, bjb and rad carry a "v" suffix, while kshbbN and bbN do not. Any missing
                // key is sent as "0", and etypeid as an empty string.
                dbHelper.AddParameter("@grgztv", data.GetValue<string>("grgztv", "0"));
                dbHelper.AddParameter("@xsglv", data.GetValue<string>("xsglv", "0"));
                dbHelper.AddParameter("@cgglv", data.GetValue<string>("cgglv", "0"));
                dbHelper.AddParameter("@ccysv", data.GetValue<string>("ccysv", "0"));
                dbHelper.AddParameter("@wlglv", data.GetValue<string>("wlglv", "0"));
                dbHelper.AddParameter("@cbfyv", data.GetValue<string>("cbfyv", "0"));
                dbHelper.AddParameter("@zzglv", data.GetValue<string>("zzglv", "0"));
                dbHelper.AddParameter("@xtglv", data.GetValue<string>("xtglv", "0"));
                dbHelper.AddParameter("@yyzxv", data.GetValue<string>("yyzxv", "0"));
                dbHelper.AddParameter("@cygncdv", data.GetValue<string>("cygncdv", "0"));
                dbHelper.AddParameter("@jyqkv", data.GetValue<string>("jyqkv", "0"));
                dbHelper.AddParameter("@bjbv", data.GetValue<string>("bjbv", "0"));
                dbHelper.AddParameter("@kshbb1", data.GetValue<string>("kshbb1", "0"));
                dbHelper.AddParameter("@bb1", data.GetValue<string>("bb1", "0"));
                dbHelper.AddParameter("@kshbb2", data.GetValue<string>("kshbb2", "0"));
                dbHelper.AddParameter("@bb2", data.GetValue<string>("bb2", "0"));
                dbHelper.AddParameter("@kshbb3", data.GetValue<string>("kshbb3", "0"));
                dbHelper.AddParameter("@bb3", data.GetValue<string>("bb3", "0"));
                dbHelper.AddParameter("@radv", data.GetValue<string>("radv", "0"));
                dbHelper.AddParameter("@etypeid", data.GetValue<string>("etypeid", ""));
                // Twenty parameters in all are passed to the procedure.
                int ret = dbHelper.ExecuteNonQueryProcedure("Gp_SaveUserNavSet");
            }
        }
        #endregion
    }
}
