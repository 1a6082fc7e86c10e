/*
 * Lists the web login users whom the current user manages, leaving out the current user and the
 * ETypeId '00001', sorted by employee UserCode. The constructor fixes the parameters once, and
 * DoQuery then picks one of two SQL texts by whether the "ntype" key is present. Without it, every
 * LoginUser column is returned along with the employee code and name; with it, attendance-limit
 * details are joined in.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Service
{
	/// <summary>
	/// 记录WEB登录的所有用户
	/// </summary>
	[Serializable]
	public class UserMacDataSource : XWDbPagerDataSource
	{
		/// <summary>
		/// Keeps the page parameters and writes the current user's ID under OperatorId, replacing
		/// any value the caller sent under that key.
		/// </summary>
		public UserMacDataSource(IHashObject pageParams) : base(CarpaServer.UserInfo.ConnectionString)
		{
			queryParams = pageParams;
			queryParams["OperatorId"] = CarpaServer.UserInfo.UserID;
		}

		protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
		{
            // A null user ID becomes an empty string, and each single quote is doubled, so that
            // O'Neil becomes O''Neil inside the quoted SQL literals below.
            string userId = (CarpaServer.UserInfo.UserID ?? "").Replace("'", "''");
            // Only the presence of the ntype key matters here; its value is never read.
            if (!queryParams.ContainsKey("ntype"))
            {
                return AppUtilsFunction.ExecuteSQL(
@"
                        SELECT L.*,E.UserCode,E.FullName 
                        FROM LoginUser L,employee E 
                        WHERE L.etypeid = E.typeId AND L.ETypeId <> '00001' 
                        AND L.ETypeId IN (SELECT TypeId FROM F_GetAllManagerBaseTypeId('',3,'" + userId + @"')) 
                        AND L.isErp=1
                        AND L.ETypeId <> '" + userId + "' ORDER BY E.UserCode"
                    );
            }
            // The LEFT JOIN keeps users who have no Attendancelimit row: their macaddress,
            // harddiskno and ipaddress come back as '' through isnull, while validatelogin stays
            // NULL.
            return AppUtilsFunction.ExecuteSQL(
@"
                        SELECT L.Etypeid,isnull(A.macaddress,'') as macaddress,
                        isnull(A.harddiskno,'') as harddiskno,
                        isnull(A.ipaddress,'') as ipaddress,
                        a.islimit as validatelogin,
                        E.UserCode,E.FullName 
                        FROM employee E 
                        INNER JOIN loginuser L ON  L.etypeid = E.typeId 
                        LEFT JOIN Attendancelimit A ON  L.etypeid = A.etypeId 
                        WHERE L.ETypeId <> '00001' 
                        AND L.isErp=1
                        AND L.ETypeId IN (SELECT TypeId FROM F_GetAllManagerBaseTypeId('',3,'" + userId + @"')) AND L.ETypeId <> '" + userId + "' ORDER BY E.UserCode"
                );
        }
	}
}
