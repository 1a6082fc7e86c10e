/*
 * Paged lookup over xw_SelfData for one data type. The constructor keeps the request parameters,
 * and DoQuery builds SQL from them. It returns _Id, UserCode and FullName of entries whose
 * ParTypeId is not 'root', optionally narrowed by a text filter.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class SearchSelfDataTypeData : XWDbPagerDataSource
    {
        public SearchSelfDataTypeData(IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            queryParams = param;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string strSql = string.Empty;
            // Throws if datatypeid is missing or not an integer.
            long dataTypeId = Convert.ToInt64(queryParams["datatypeid"].ToString());

            if (queryParams["filter"] == null)
                strSql = "SELECT _Id,UserCode,FullName FROM xw_SelfData WHERE ParTypeId <> 'root' AND  DataTypeId=" + dataTypeId.ToString();
            else
            {
                // Doubling quotes keeps the filter inside its SQL literal, e.g. O'Neil becomes
                // O''Neil.
                string filter = queryParams["filter"].ToString().Replace("'", "''");
                strSql = "SELECT _Id,UserCode,FullName FROM xw_SelfData WHERE ParTypeId <> 'root' AND  DataTypeId=" + dataTypeId.ToString() + " AND (fullname like '%" + filter + "%'  OR  usercode like '%" + filter + "%')";
            }

            DataTable excuteTable = dbHelper.ExecuteSQL(strSql);

            return excuteTable;
        }
    }
}
