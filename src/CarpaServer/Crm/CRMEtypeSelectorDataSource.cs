/*
 * Pages employees for a CRM employee selector. The constructor stamps the current user's id into
 * the page parameters, and DoQuery uses that id to narrow the list.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.Logging;
using Carpa.XiWa.Script;

namespace CarpaServer.Crm
{
    [Serializable]
    public class CRMEtypeSelectorDataSource : XWDbPagerDataSource
    {
        public CRMEtypeSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            pageParams["operatorid"] = UserInfo.UserID;
            this.queryParams = pageParams;

        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = null;
            // Only employees with a login account who appear in
            // F_GetAllManagerBaseTypeId('',3,operator) are returned. Ids '00000' and '00001' and
            // the operator themself are left out.
            string strSQL = @"SELECT A.typeId,A.UserCode,A.FullName,A.Department 
                            FROM employee AS A 
                            INNER JOIN Loginuser AS B ON(A.TypeID = B.ETypeID) 
                            INNER JOIN F_GetAllManagerBaseTypeId('',3,@operatorid) AS C ON (A.TypeID = C.TypeId) 
                            WHERE A.typeId NOT IN('00000','00001') AND A.typeId <> @operatorid";
            dbHelper.AddParameter("@operatorid", this.queryParams["operatorid"]);
            dt = dbHelper.ExecuteSQL(strSQL);
            return dt;
        }

    }
}
