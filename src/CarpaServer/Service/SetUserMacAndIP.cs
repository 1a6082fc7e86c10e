/*
 * Pages employees that have an ERP login, excluding the id 00001 and the current user, and limited
 * to the ids F_GetAllManagerBaseTypeId returns for the current user. DoQuery runs an inline SQL
 * statement ordered by employee user code.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Service
{
    [Serializable()]
    public class SetUserMacAndIP : XWDbPagerDataSource
    {

        public SetUserMacAndIP(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The user id goes straight into the SQL text, so SqlQuote doubles each single quote
            // to keep it inside its quoted literals.
            string userId = SqlQuote(UserInfo.UserID);
            return AppUtilsFunction.ExecuteSQL(@"
                        SELECT L.etypeid,E.UserCode,E.FullName,l.validatelogin 
                        FROM LoginUser L,employee E 
                        WHERE L.etypeid = E.typeId AND L.ETypeId <> '00001' 
                        AND L.ETypeId IN (SELECT TypeId FROM F_GetAllManagerBaseTypeId('',3,'" + userId + @"')) 
                        AND L.isErp=1
                        AND L.ETypeId <> '" + userId + @"' ORDER BY E.UserCode");
        }

        /// <summary>
        /// Converts the value with Convert.ToString, so null gives an empty string, and turns each
        /// ' into '' (O'Neil becomes O''Neil).
        /// </summary>
        private static string SqlQuote(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
