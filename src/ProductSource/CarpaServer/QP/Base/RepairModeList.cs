/*
 * Serves a pageable list of repair modes, returning id, fullname and pycode for every row of
 * QP_RepairMode sorted by ID.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairModeListDataSource : XWDbPagerDataSource
    {
        public RepairModeListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Adds fullname as an empty string only when the caller omitted it, leaving a supplied
            // value untouched.
            if (!queryParams.ContainsKey("fullname"))
                queryParams.Add("fullname", "");
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteSQL("SELECT id,fullname,pycode FROM QP_RepairMode Order by ID");
        }
    }
}
