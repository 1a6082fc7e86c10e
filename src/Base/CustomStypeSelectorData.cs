/*
 * Paged selector of the leaf stype rows (sonnum 0) that the current user may access, taken from a
 * join with F_GetMANDetailSType for the user's ID. A non-empty filterstr narrows the rows by
 * usercode or fullname.
 */
using System;
using Carpa.Web.Ajax;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class CustomStypeSelectorData : XWDbPagerDataSource
    {

        public CustomStypeSelectorData(IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            queryParams = param;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = @"select * from stype p 
                           inner join F_GetMANDetailSType(@userid) fp on fp.typeid=p.typeid and p.sonnum=0";
            dbHelper.AddParameter("@userid", UserInfo.UserID);

            // A missing or empty filterstr keeps the unfiltered query. Otherwise the value is
            // bound as a parameter and wrapped in % on the SQL side, so "ab" matches "xaby".
            if (queryParams.GetValue<string>("filterstr", "") != null && queryParams.GetValue<string>("filterstr", "") != "")
            {
                sql = @"select * from stype p 
                           inner join F_GetMANDetailSType(@userid) fp on fp.typeid=p.typeid and p.sonnum=0  where p.usercode like '%' + @filterstr + '%' OR p.fullname like '%' + @filterstr + '%' ";
                dbHelper.AddParameter("@filterstr", queryParams.GetValue<string>("filterstr", ""));
            }
            DataTable dt = dbHelper.ExecuteSQL(sql);
            return dt;
        }

    }
}
