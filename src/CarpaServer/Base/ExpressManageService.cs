/*
 * Manages express companies. The page context gets a paged data source that lists Express rows,
 * and two web methods count a company's usage and soft-delete it. The data source hands its query
 * parameters to a helper, which builds the SQL on the pager's DbHelper. The helper filters by a
 * name substring, hides deleted rows unless ShowDelete is nonzero, and adds a readable column for
 * the comma-separated manage types. Deletion and the usage count both look at BranchExpressage
 * rows whose wlType holds the company id.
 */
using System;
using System.Linq;
using Carpa.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Session;

namespace CarpaServer.Base
{
    public class ExpressManageService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["expressData"] = new ExpressManageDataSource(PageParams);
        }

        [Carpa.Web.Ajax.WebMethod]
        [Carpa.Web.Ajax.NeedSyncProxy]
        public Int32 DeleteExpress(int id)
        {
            // The subquery makes the update change nothing while any BranchExpressage row still
            // references the company. The returned affected-row count is therefore 0 when the
            // company is in use or the id is not found.
            string SQL = @"update Express set deleted = 1 where id=@id and (select count(1) from BranchExpressage where wlType = @id) < 1";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("id", id);
                return db.ExecuteNonQuerySQL(SQL);
            }
        }

        /// <summary>
        /// 查询快递公司的使用数量
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Carpa.Web.Ajax.WebMethod]
        [Carpa.Web.Ajax.NeedSyncProxy]
        public Int32 ExpressUseCount(int id)
        {
            // A nonzero count here is the same condition that makes DeleteExpress leave the row
            // untouched.
            string SQL = @"select count(1) from BranchExpressage where wlType=@id";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("id", id);
                return (Int32)db.ExecuteScalerSQL(SQL);
            }
        }
    }

    [Serializable]
    public class ExpressManageDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public ExpressManageDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ExpressManageDataSourceHelper helper = new ExpressManageDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }

    public class ExpressManageDataSourceHelper
    {
        private DbHelper dbHelper;

        public ExpressManageDataSourceHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        public DataTable DoQuery(IHashObject queryParams)
        {
            string name = queryParams.GetValue<string>("name", "");
            // The name is wrapped in % for a LIKE substring match. An empty name becomes "%%",
            // which matches every row whose name is not null.
            dbHelper.AddParameter("name", "%" + name + "%");
            string SQL = @"select id,name,code,legalperson,expressLicence,telephone,phone,registrationNumber,postal,manageType, 
                            case when serviceQuery=0 then '不能' else '能' end as 'serviceQueryName',case when deleted=0 then '正常' else '已删除' end as 'state',deleted,servicequery  from Express where name like @name ";

            // ShowDelete defaults to 0, which limits the list to rows with deleted = 0. Any other
            // value also shows soft-deleted companies, labelled by the state column.
            if (queryParams.GetValue<int>("ShowDelete", 0) == 0)
            {
                SQL += " and deleted = 0";
            }
            SQL += " order by id";
            DataTable dt = dbHelper.ExecuteSQL(SQL);

            // managetypestr turns the managetype code list into labels. For example, "0,3" builds
            // "国内同城,国际," and the trailing comma is then trimmed. Codes outside 0 to 3 add nothing,
            // and a non-numeric entry makes Convert.ToInt32 throw.
            dt.Columns.Add("managetypestr", typeof(System.String));
            foreach (DataRow dr in dt.Rows)
            {
                string managetype = dr["managetype"].ToString();
                string[] arry = managetype.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string allstr = "";
                foreach (string s in arry)
                {
                    switch (Convert.ToInt32(s))
                    {
                        case 0:
                            allstr = allstr + "国内同城,";
                            break;
                        case 1:
                            allstr = allstr + "国内异地,";
                            break;
                        case 2:
                            allstr = allstr + "港澳台,";
                            break;
                        case 3:
                            allstr = allstr + "国际,";
                            break;
                    }
                }
                allstr = allstr.TrimEnd(',');
                dr["managetypestr"] = allstr;
            }
            return dt;
        }
    }
}
