/*
 * Lists the login users from the OMLoginUser table and adds two text columns to each row: the
 * account name read from that user's own database, and the full name for the user's btypeid from
 * that database's btype table. Each row costs two more queries, run one after the other on the
 * same helper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Base
{
    /// <summary>
    /// 获取用户控制中心的登录账户（注意用户需要登录后才能查询）
    /// </summary> 
    [NeedLogin]
    [Serializable]
    public class OM_LoginUsersPagerSource : XWDbPagerDataSource
    {
        public OM_LoginUsersPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteSQL("SELECT id,username,BaseName,btypeid FROM [A8v3ommanger].dbo.OMLoginUser");
            dt.Columns.Add("accountname", typeof(string));
            dt.Columns.Add("fullname", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                // Doubling ] keeps the name inside the [ ] brackets of the use and sysobjects
                // references.
                string baseName = row["basename"].ToString().Replace("]", "]]");
                // Reads ZTName from A8ZTInfo when that table exists in the database, otherwise
                // from V3ZTInfo.
                string accountNameSql = string.Format(
                    @"use [{0}]
                                            IF EXISTS( SELECT TOP 1 1 FROM [{1}].dbo.sysobjects WHERE name = 'A8ZTInfo')
                                                  SELECT ZTName FROM dbo.A8ZTInfo
                                             ELSE 
                                                  SELECT ZTName FROM dbo.V3ZTInfo ", baseName, baseName);
                object accountName = dbHelper.ExecuteScalerSQL(accountNameSql);

                // Doubling ' keeps the type id inside the quoted literal, so ab'c becomes ab''c.
                string typeID = row["btypeid"].ToString().Replace("'", "''");
                string fullNameSql = string.Format(
                    @"use [{0}] 
                                              select fullname from btype where typeid='{1}' ", baseName, typeID);
                object fullName = dbHelper.ExecuteScalerSQL(fullNameSql);

                // Convert.ToString turns a null or DBNull result into an empty string.
                row["accountname"] = Convert.ToString(accountName);
                row["fullname"] = Convert.ToString(fullName);
            }
            return dt;
        }
    }
}
