/*
 * Backs a page that adds, edits or views one commodity entry. Initialize builds the form values
 * with GetEditData and puts them in Context["obj"]. For edit and view this copies the page
 * parameters and looks up the parent's full name; for add it only fills a generated user code. The
 * page later calls doSave, which sends the form fields to the Deal_LanvatoCommondity procedure,
 * and it may also call GetFullNameByParid directly.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Lanvato
{
    public class LanvatoCommodityEditService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            HashObject obj = GetEditData(this.PageParams);
            Context["obj"] = obj;
        }
        /// <summary>
        /// 根据上级商品查询父节点全名
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        [NeedSyncProxy]
        [WebMethod]
        public string GetFullNameByParid(string parid)
        {
            // An empty or null parid returns an empty string without touching the database.
            // Otherwise the full name from the first matching row is returned, or an empty string
            // when no row matches.
            string fullname = string.Empty;
            if (!string.IsNullOrEmpty(parid))
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@parid", parid);
                    // Rows whose typeid is '00000' are never returned, so that parent id also
                    // yields an empty name.
                    DataTable dt = dbHelper.ExecuteSQL("select fullname From lanvato_Commodity where typeid =@parid and typeid<>'00000'");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        fullname = dt.Rows[0][0].ToString();
                    }
                }
            }
            return fullname;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data"></param>
        [WebMethod]
        public void doSave(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // optype "a" adds a new entry and passes an empty typeId, while any other optype
                // passes the form's typeid. Both paths send the same other fields, with Leveal
                // fixed at 0 and the parent taken from ptypelanvatoid.
                if (data["optype"].ToString() == "a")
                {
                    string typeId = string.Empty;
                    dbHelper.AddParameter("@typeId", typeId);
                    dbHelper.AddParameter("@UserCode", data["usercode"].ToString());
                    dbHelper.AddParameter("@FullName", data["fullname"].ToString());
                    dbHelper.AddParameter("@Parid", data.GetValue<string>("ptypelanvatoid"));
                    dbHelper.AddParameter("@Leveal", 0);
                    dbHelper.AddParameter("@Comment", data["comment"].ToString());
                    dbHelper.AddParameter("@optype", data["optype"].ToString());
                    dbHelper.ExecuteNonQueryProcedure("Deal_LanvatoCommondity");
                }
                else
                {
                    dbHelper.AddParameter("@typeId", data["typeid"]);
                    dbHelper.AddParameter("@UserCode", data["usercode"].ToString());
                    dbHelper.AddParameter("@FullName", data["fullname"].ToString());
                    dbHelper.AddParameter("@Parid", data.GetValue<string>("ptypelanvatoid"));
                    dbHelper.AddParameter("@Leveal", 0);
                    dbHelper.AddParameter("@Comment", data["comment"].ToString());
                    dbHelper.AddParameter("@optype", data["optype"].ToString());
                    dbHelper.ExecuteNonQueryProcedure("Deal_LanvatoCommondity");

                }
            }
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="PageParams"></param>
        /// <returns></returns>
        private HashObject GetEditData(IHashObject PageParams)
        {
            HashObject obj = new HashObject();
            // Every field starts empty, so the page always finds each key whatever optype is.
            obj["typeid"] = string.Empty;//typeid
            obj["oldname"] = string.Empty;//oldname
            obj["optype"] = PageParams.GetValue<string>("optype", "");//optype
            obj["usercode"] = string.Empty;//usercode
            obj["fullname"] = string.Empty;//fullname
            obj["comment"] = string.Empty;//comment
            obj["ptypelanvatoid"] = string.Empty;//上级商品id
            obj["ptypelanvatofullname"] = string.Empty;//上级商品全名
            // For "m" and "v" the form is filled from the page parameters, and oldname starts as a
            // copy of fullname.
            if (PageParams.GetValue<string>("optype", "") == "m" || PageParams.GetValue<string>("optype", "") == "v")
            {
                obj["usercode"] = PageParams.GetValue<string>("usercode");//usercode
                obj["fullname"] = PageParams.GetValue<string>("fullname");//fullname

                obj["comment"] = PageParams.GetValue<string>("comment");//comment
                obj["oldname"] = PageParams.GetValue<string>("fullname");//oldname
                obj["typeid"] = PageParams.GetValue<string>("typeid");//typeid

                obj["ptypelanvatoid"] = PageParams.GetValue<string>("parid");//上级商品id
                obj["ptypelanvatofullname"] = GetFullNameByParid(PageParams.GetValue<string>("parid"));//上级商品全名
            }
            else
            {
                // Any other optype, including none, is treated as an add: only usercode is filled,
                // from BaseUtils.AutoNumber applied to the incoming usercode.
                obj["usercode"] = CarpaServer.BaseUtils.AutoNumber(PageParams.GetValue<string>("usercode"));//usercode
            }
            return obj;
        }

    }
}
