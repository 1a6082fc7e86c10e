/*
 * Serves the personal work table for navigation. Initialize copies the user's "business" and
 * "alarm" navigation settings into Context, and QueryPersonalWorkTable calls the
 * Web_QueryPersonalWorkTable procedure for the current user and the given nav tag.
 */
using Carpa.Web.Json;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using System.Data;
using System.Configuration;
using Microsoft.VisualBasic;

namespace CarpaServer.NavUrl
{
    public class A8NavOftenMenuService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            DataRow navSet = NavUtils.getUserNavContentSet();
            Context["business"] = navSet["business"].ToString();
            Context["alarm"] = navSet["alarm"].ToString();
        }

        [WebMethod]
        public IHashObjectList QueryPersonalWorkTable(int navtag)
        {
            int containEmpdayReport = 0;
            object tmp = ConfigurationManager.AppSettings["enableplug"];
            // @enableplug is 1 when the enableplug app setting exists and is non-empty, otherwise
            // 0.
            if (tmp != null && tmp.ToString() != "")
            { containEmpdayReport = 1; }

            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@OperatorID", UserInfo.UserID);                
                 db.AddParameter("@enableplug", containEmpdayReport);
                db.AddParameter("@NavTag", navtag);
                // Field names in the returned rows come back lower-cased.
                db.FieldNameToLower = true;
                return db.ProcedureSelect("Web_QueryPersonalWorkTable");
            }
        }
    }
}
