/*
 * Pages the employees the current operator manages, joined to their login accounts, showing code,
 * name, remark and a WD sync mark. The set of employees the operator can manage comes from
 * F_GetAllManagerBaseTypeId, called with the operator's ID.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.WdShop
{
    [Serializable]
    public class WDOperatorPagerDataSource : XWDbPagerDataSource
    {
        public WDOperatorPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        { }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            // Only leaf, undeleted employees with leveal above 1 are kept. isSync is a check mark
            // for WdSyncFlag 1, empty for 0, and NULL for any other value because the CASE has no
            // ELSE.
            return dbHelper.ExecuteSQL(
                "SELECT  e.typeId ,\r\n                                                 e.UserCode AS usercode ,\r\n                                                 e.FullName AS fullname ,\r\n                                                 e.Comment AS remark ,\r\n                                                 CASE lu.WdSyncFlag\r\n                                                 WHEN 1 THEN '√'\r\n                                                 WHEN 0 THEN ''\r\n                                                 END AS isSync\r\n                                         FROM    employee AS e\r\n                                                 INNER JOIN loginuser AS lu ON e.typeId = lu.etypeid\r\n                                                 INNER JOIN F_GetAllManagerBaseTypeId('',3,@OperatorID) ON F_GetAllManagerBaseTypeId.TypeId = e.typeId WHERE e.sonnum = 0 AND e.deleted = 0 AND e.leveal > 1;"
                );
        }
    }
}
