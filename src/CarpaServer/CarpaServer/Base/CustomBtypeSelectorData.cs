/*
 * Supplies paged leaf rows from btype (sonnum=0), limited to the types that F_GetMANDetailBType
 * returns for the current user ID, and optionally narrowed by a filterstr substring match on
 * usercode or fullname.
 */
using System;
using System.Linq;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class CustomBtypeSelectorData : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public CustomBtypeSelectorData(IHashObject param)
            : base(UserInfo.ConnectionString)
        { 
            this.queryParams = param;
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = @"select * from btype p 
                           inner join F_GetMANDetailBType('" + UserInfo.UserID + @"') fp on fp.typeid=p.typeid and p.sonnum=0";
            // With "" as the default, a missing filterstr reads as empty, so the unfiltered query
            // is kept.
            if (this.queryParams.GetValue<string>("filterstr", "") != null && this.queryParams.GetValue<string>("filterstr", "") != "")
            {
                // Single quotes are doubled so the text stays inside the SQL literal, e.g. O'Neil
                // becomes O''Neil.
                string filter = this.queryParams.GetValue<string>("filterstr", "").Replace("'", "''");
                sql = @"select * from btype p 
                           inner join F_GetMANDetailBType('" + UserInfo.UserID + @"') fp on fp.typeid=p.typeid and p.sonnum=0
                             where p.usercode like '%" + filter + "%' OR p.fullname like '%" + filter + "%' ";
            }
            DataTable dt = dbHelper.ExecuteSQL(sql);
            return dt;
        }
    }
}
