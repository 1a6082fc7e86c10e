/*
 * Loads the current operator's checked column settings for the page named by the pagename
 * parameter and passes them to the page as a map from data field to flag.
 */
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.Web.Ajax;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class ArApExtendBtypeDetailsService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            using(DbHelper db=AppUtils.CreateDbHelper()){
                db.AddParameter("@OperatorId", UserInfo.UserID);
                db.AddParameter("@PageName", PageParams.GetValue<string>("pagename",""));
                // Only rows with IsCheck=1 are returned, so every stored flag is true and
                // unchecked fields are simply absent from the map.
                IHashObjectList datas= db.Select("SELECT DataField,Comment,IsCheck FROM ArApExtendBtypeDetails_Config WHERE OperatorId=@OperatorId AND IsCheck=1 AND PageName=@PageName");
                IHashObject data = new HashObject();
                foreach (IHashObject item in datas)
                {
                    data[item.GetValue<string>("datafield")] = item.GetValue<bool>("ischeck");
                }
                Context["data"] = data;
            }

        }
    }
}
