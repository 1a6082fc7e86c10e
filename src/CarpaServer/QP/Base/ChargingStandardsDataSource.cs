/*
 * Returns every charging standard with its id, full name, man-hour rate, a yes/no default marker
 * and pycode, sorted by full name.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.QP.Base
{
    /// <summary>
    /// 收费标准（工时费）
    /// </summary>
    [Serializable]
    public class ChargingStandardsDataSource : XWDbPagerDataSource
    {

        public ChargingStandardsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // A missing typeid is set to "00000".
            queryParams = pageParams;
            if (!queryParams.ContainsKey("typeid"))
                queryParams.Add("typeid", "00000");
        }

        override protected DataTable DoQuery(DbHelper dbHelper)
        {

            // An IfDefault of 1 shows 是. Any other value, including NULL, shows 否.
            string sql = @"SELECT id,fullname,manhourrate,CASE WHEN IfDefault = 1 THEN '是' ELSE '否' END as isdefault,pycode FROM QP_ChargingStandards ORDER BY FullName";

            return AppUtilsFunction.ExecuteSQL(sql);
        }

    }
}
