/*
 * Returns the employee rows the current operator may see, as a DataTable for paging. The stored
 * queryParams are not read by this query, which uses only the operator ID.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Utils;

namespace CarpaServer.WdShop
{
    [Serializable]
    public class EmployeeInfoPagerSource : XWDbPagerDataSource
    {
        public EmployeeInfoPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // The operator ID goes to F_GetAllManagerBaseTypeId, whose rows limit which employees
            // the inner join keeps.
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            // isSync is a check mark for wdsyncflag 1 and empty for 0; any other value, or null,
            // gives null. Only rows with sonnum 0 are returned, and typeId '00001' is excluded.
            DataTable dt = dbHelper.ExecuteSQL(
                @"select deleted, case wdsyncflag " +

	                @" when 1 then '√' " +

	                @" when 0 then ''  " +

                @" end as isSync,employee.typeid,usercode,fullname,department,mail,mob,comment from employee " +

                @" INNER JOIN F_GetAllManagerBaseTypeId('',3,@OperatorID) ON F_GetAllManagerBaseTypeId.TypeId = employee.typeId " +

                @" WHERE sonnum=0 AND employee.typeId<>'00001'");
            return dt;
        }
    }
}
