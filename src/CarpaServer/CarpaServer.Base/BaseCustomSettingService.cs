/*
 * Lets a user view and save custom display names for the 'ptype' base-info fields. Initialize
 * loads the user's own customname rows, or the rows with no user ID when the user has none.
 * SaveCustom packs the posted rows into a DataTable, passes it to the stored procedure
 * Gp_InsertOrUpdateCustom, and on a zero return rebuilds the cached ptype base-info configuration.
 */
using System;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Base
{
    /// <summary>
    /// 基本信息自定义名称设置
    /// </summary>
    [NeedLogin]
    public class BaseCustomSettingService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            Context["tableName"] = "ptype";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                // Shared rows, with an empty or NULL etypeid, are shown only when the user has no
                // rows of their own.
                DataTable DT = dbHelper.ExecuteSQL(@"IF NOT EXISTS(SELECT 1 FROM customname WHERE tablename='Ptype' AND ETypeid=@etypeid)
                                    BEGIN
	                                    SELECT * FROM customname WHERE tablename='ptype' AND (etypeid='' OR Etypeid IS NULL)
                                    END
                                    ELSE
	                                    SELECT * FROM customname WHERE tablename='ptype' AND Etypeid=@etypeid
                                    ");
                Context["dataSource"] = DT;
            }
        }

        [WebMethod, NeedSyncProxy]
        public string SaveCustom(HashObjectList data, bool Flag)
        {
            string Msg = string.Empty;
            // Rows are filled by walking this array with columnIndex++, so the assignment order
            // below must match this column order.
            string[] columns = new string[] { "TableName", "FullName", "NewFName", "UserCode", "ETypeid" };
            DataTable DT = new System.Data.DataTable();
            foreach (string column in columns)
            {
                DT.Columns.Add(column);
            }
            foreach (HashObject order in data)
            {
                int columnIndex = 0;
                DataRow Row = DT.NewRow();
                Row[columns[columnIndex++]] = order.GetValue<string>("tablename");
                Row[columns[columnIndex++]] = order.GetValue<string>("fullname");
                Row[columns[columnIndex++]] = order.GetValue<string>("newfname");
                Row[columns[columnIndex++]] = order.GetValue<string>("usercode");
                // The owner is always the current user, whatever the posted row contains.
                Row[columns[columnIndex++]] = UserInfo.UserID;
                DT.Rows.Add(Row);
            }
            try
            {
                using (DbHelper helper = AppUtils.CreateDbHelper())
                {
                    helper.AddParameter("@dt", DT);
                    helper.AddParameter("@OperatorID", UserInfo.UserID);
                    helper.AddParameter("@TableName","Ptype");
                    // Flag is sent as 1 or 0 in @isAllOp.
                    helper.AddParameter("@isAllOp", Flag?1:0);
                    int isSuccess = helper.ExecuteReturnValueProcedure("Gp_InsertOrUpdateCustom");
                    // Only a return value of 0 refreshes the cache; any other value skips the
                    // refresh and still returns an empty message.
                    if (isSuccess == 0)
                    {
                        // The old ptype cache is dropped and a fresh config is registered, so
                        // later reads pick up the new names.
                        XWProfileCache.Current.InvalidateBaseInfoCache("ptype");
                        XWBaseInfoConfig ptypeBaseInfoConfig = new XwBaseInfoConfigHelper.PtypeBaseInfoConfig(); 
                        XWSettings.RegisterProfileBaseInfo("ptype", ptypeBaseInfoConfig);

                    }
                }
            }
            catch (Exception ex)
            {
                // The caller gets the exception text; an empty string means no exception was
                // raised.
                Msg = ex.Message.ToString();
            }
            return Msg;
        }
    }
}
