/*
 * Supplies paged department rows: the constructor sets the "parid" key to "00000" when the caller
 * omits it, DoQuery hands the parameters to a department query helper, and GetResultTable
 * post-processes the table that helper returns.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_SelectDepartmentPagerSource : XWDbPagerDataSource
    {
        public BBS_SelectDepartmentPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
            if (!pageParams.ContainsKey("parid"))
                this.queryParams["parid"] = "00000";
            else
                this.queryParams["parid"] = pageParams["parid"];
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            BBS_SelectDepartmentDataSourceHelper dataSourceHelper = new BBS_SelectDepartmentDataSourceHelper(dbHelper);
            return GetResultTable(dataSourceHelper.DoQuery(queryParams));
        }

        public DataTable GetResultTable(DataTable dt)
        {
            // An empty result gets one row with sonnum 0 and a fullname saying there are no
            // subordinate departments, so callers receive a message row instead of an empty table.
            if (dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();
                dr["sonnum"] = 0;
                dr["fullname"] = "没有下级部门";
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
