/*
 * Loads and saves POS payment-type settings. Initialize reads every POSpaytype row in ascending
 * priority order, plus the first rows with usercode 998 and 999 joined to AC_Items for their
 * names. It puts these into Context as obj, together with IsDown flags from CheckIsDown. Save
 * sends the edited name/priority list and the two customsettle fields to Gp_PosPayTypeSet, with
 * the list passed as a table parameter.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Data;
using System.Collections;

namespace CarpaServer.Base
{
    public class PosSettlementSetService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            IHashObject result = new HashObject();
            IHashObject queryParams = new HashObject();

            string strSql = "";
            string strSql1 = "";
            string strSql2 = "";
            strSql = "SELECT * FROM dbo.POSpaytype order by priority asc";
            strSql1 = "SELECT a.fullname,a.AtypeProject,b.fullname as customset1idname FROM dbo.POSpaytype a  LEFT JOIN AC_Items b ON b.nid=a.AtypeProject where a.usercode=998";
            strSql2 = "SELECT a.fullname,a.AtypeProject,b.fullname as customset2idname FROM dbo.POSpaytype a  LEFT JOIN AC_Items b ON b.nid=a.AtypeProject where a.usercode=999";

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = dbHelper.ExecuteSQL(strSql);
                result["dt"] = dt;  
                // The usercode 998 row fills the customsettle1 keys; when dr is null those keys
                // are left out of obj.
                IHashObject dr = dbHelper.SelectFirstRow(strSql1);
                if (dr != null)
                {
                    result["customsettle1"] =dr["fullname"];
                    result["customset1id"] = dr["atypeproject"];
                    result["customset1idname"] = dr["customset1idname"];
                }

                // Same lookup for usercode 999, filling the customsettle2 keys.
                IHashObject dr1 = dbHelper.SelectFirstRow(strSql2);
                if (dr1 != null)
                {
                    result["customsettle2"] = dr1["fullname"];
                    result["customset2id"] = dr1["atypeproject"];
                    result["customset2idname"] = dr1["customset2idname"];
                }
            }

            Context["obj"] = result;
            // CheckIsDown returns 1 when some row with that usercode has isdown=1, and that case
            // sets IsDown1 to false. Any other result, 0 included, sets it to true. Each call
            // creates its own DbHelper, separate from the one above.
            Context["IsDown1"] = CheckIsDown("998") == 1?false:true;
            Context["IsDown2"] = CheckIsDown("999") == 1?false:true;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data">保存的数据</param>
        [WebMethod()]
        public void Save(IHashObject data)
        {
            DataTable dt = new DataTable();
            IList data1 = data["dt"] as IList;
            // Each of the four custom values goes through ToString, so a null value throws before
            // anything is saved.
            string customsettle1 = data["customsettle1"].ToString();
            string customset1id = data["customset1id"].ToString();
            string customsettle2 = data["customsettle2"].ToString();
            string customset2id = data["customset2id"].ToString();
            // Fills dt from data1 before the DbHelper is created; only the fullname and priority
            // of each row are sent.
            CreateTable(dt, data1);
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@customsettle1",customsettle1);
                dbHelper.AddParameter("@customset1id", customset1id);
                dbHelper.AddParameter("@customsettle2", customsettle2);
                dbHelper.AddParameter("@customset2id", customset2id);
                dbHelper.AddParameter("@pospaytypes" ,dt);
                dbHelper.ExecuteNonQueryProcedure("Gp_PosPayTypeSet");
            }
        }

        /// <summary>
        /// 创建表结构
        /// </summary>
        /// <param name="dt">表对象</param>
        /// <param name="data">数据对象</param>
        private void CreateTable(DataTable dt, IList data)
        {
            dt.Columns.Add("fullname",typeof(string));
            dt.Columns.Add("priority",typeof(int));
            // Every element of data must be an IHashObject, since the foreach casts each item, and
            // priority must be convertible to the int column.
            foreach (IHashObject information in data)
            {
                DataRow dr = dt.NewRow();
                dr["fullname"] = information["fullname"];
                dr["priority"] = information["priority"];
                dt.Rows.Add(dr);
            }
        }
        /// <summary>
        /// 判断结算方式是否已经启用
        /// </summary>
        /// <returns></returns>
        [WebMethod()]
        public int CheckIsDown(string usercode)
        {
            string strSql = "";
            strSql = "IF EXISTS(select top 1 1 from pospaytype where isdown=1 and usercode=@usercode) SELECT 1 ELSE SELECT 0";
            // The -999 is replaced by the query result, and the query yields only 1 or 0.
            int result = -999;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@usercode", usercode);
                result = dbHelper.ExecuteIntSQL(strSql);
            }
            return result;
        }
    }
}
