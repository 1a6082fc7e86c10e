/*
 * Backs a login-protected page that shows lanvato_Commodity rows in a paged tree grid and offers
 * web methods for deleting entries. Initialize registers the grid's data source built from the
 * page parameters. doDel first asks the Web_LanvatoCommondityCanDel procedure whether deletion is
 * allowed. It then deletes the matching rows and decrements the parent's sonnum in one SQL batch.
 */
using System;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Institution;
using System.Data;
using Carpa.Web.Framework;
using CarpaServer.Controls;
using CarpaServer.Fabric;

namespace CarpaServer.Lanvato
{   [NeedLoginAttribute]
    public class LanvatoCommodityListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The data source is stored in Context under this key.
            Context["LanvatoCommodityListDataSource"] = new LanvatoCommodityListDataSource(this.PageParams);
        }
        [WebMethodAttribute]
        public void doDelParid(IHashObject data)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@typeid", data["typeid"].ToString());
                DataTable result = db.ExecuteProcedure("Gp_DeleteLanvatoCommodityParId");
            }

        }
        [WebMethodAttribute]
        public void doDel(IHashObject data)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                string typeid = data["typeid"].ToString(); ;
                String msg = String.Empty;
                msg = canDelLanvatoTypeId(typeid);

                // A non-empty message is passed to CheckError as the failing condition, before any
                // SQL is built or run.
                AppUtils.CheckError(!String.IsNullOrEmpty(msg), msg);

                String sql = String.Empty;
                // This is a prefix match, so typeid "0001" also removes "00010002" and any other
                // typeid starting with "0001".
                sql += " DELETE FROM dbo.lanvato_Commodity WHERE typeid like @typeid + '%'";

                string parid = data["parid"].ToString();
                // Both statements go in one batch, and sonnum drops by exactly one however many
                // rows the delete removed.
                sql += " update lanvato_Commodity set sonnum=sonnum-1 where typeid=@parid";
                db.AddParameter("@typeid", typeid);
                db.AddParameter("@parid", parid);
                db.ExecuteNonQuerySQL(sql);
            }
        }

        private string canDelLanvatoTypeId(string typeid)
        {
            IHashObject result = new HashObject();
            string msg = String.Empty;
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@typeid", typeid);
                db.AddOutputParameter("@errMsg", String.Empty);
                int flag = db.ExecuteOutputParameterProcedureAndReturnValue("Web_LanvatoCommondityCanDel", out result);
                if (flag != 0)
                {
                    msg = result["@errMsg"] as string;
                }
            }
            return msg;
        }
    }


    [Serializable]
    public class LanvatoCommodityListDataSource : TreeGridDbPagerDataSource
    {
        public LanvatoCommodityListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // OperatorID is set to the current user, and filter, typeid and ptypeid are reset to
            // empty, replacing any values the page passed in.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["filter"] = "";
            queryParams["typeid"] = "";
            queryParams["ptypeid"] = "";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Every entry in queryParams is handed to the procedure.
            DataTable dataTable = dbHelper.ExecuteProcedure("Web_QueryLanvatoCommodityList", queryParams);
            return dataTable;
        }
    }
}
