/*
 * Backs a page that edits the column display settings stored per posid in PosColumnConfig.
 * Initialize puts the rows stored under PosID -1 and a two-entry scope list into the page context.
 * SaveColumnConfig sends one shared column/display table to GP_UpdatePOSColumnConfig for each
 * selected posid. doDefault sets Display back to 1 for the rows of each selected posid.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Data;
using System.Collections;
namespace CarpaServer.Base
{
    public class PosColumnConfigService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["ColumnConfigDataSouce"] = getColumnConfig();
            this.Context["SetType"] = SetType();
           
        }
        /// <summary>
        /// 设置范围
        /// </summary>
        /// <returns></returns>
        public IHashObjectList SetType()
        {
            IHashObjectList result = new HashObjectList();
            // Scope options with ids 0 and 1, captioned for the selected information and for all
            // current information respectively.
            result.Insert(0, new HashObject { { "id", 0 }, { "fullname", "选中的信息" } });
            result.Insert(1, new HashObject { { "id", 1 }, { "fullname", "当前所有信息" } });
            return result;
        }
        [WebMethod()]
        [NeedSyncProxy()]
        public DataTable getColumnConfig()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Reads only the rows with PosID -1.
                DataTable dt = dbHelper.ExecuteSQL(@"SELECT  ColumnName, display FROM PosColumnConfig WHERE PosID = -1 ");
                return dt;
            }
        }
        [NeedSyncProxy()]
        [WebMethod()]
        public bool SaveColumnConfig(IHashObject data)
        {
            // Any exception while building the table or calling the procedure is swallowed and
            // reported only as false. Calls already made for earlier posdata entries are not
            // undone here.
            try
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {

                    // Built once from gridColumnConfig and passed unchanged as @details for every
                    // posdata entry.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("ColumnName");
                    dt.Columns.Add("Display");
                    foreach (HashObject ham in data.GetValue<IList>("gridColumnConfig"))
                    {
                        DataRow dr = dt.NewRow();
                        dr["ColumnName"] = ham.GetValue<string>("columnname");
                        dr["Display"] = ham.GetValue<int>("display");
                        dt.Rows.Add(dr);
                    }
                    foreach (HashObject ham1 in data.GetValue<IList>("posdata"))
                    {
                        // Parameters are added again on each iteration, giving one procedure call
                        // per posdata entry. An empty posdata list writes nothing and still
                        // returns true.
                        dbHelper.AddParameter("@details", dt);
                        dbHelper.AddParameter("@posid", ham1.GetValue<int>("posid", 0));
                        dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                        dbHelper.ExecuteReturnValueProcedure("GP_UpdatePOSColumnConfig");

                    }
                   
                }
                return true; ;
            }
            catch (Exception e) { return false; }
        }
        [NeedSyncProxy()]
        [WebMethod()]
        public void doDefault(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                int r;
                // Resets Display to 1 and stamps the current user for each given posid. Errors are
                // not caught here, unlike in SaveColumnConfig.
                foreach (HashObject ham1 in data.GetValue<IList>("posdata"))
                {
                    dbHelper.AddParameter("@posid", ham1.GetValue<int>("posid", 0));
                    dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                    r = dbHelper.ExecuteNonQuerySQL(@" update PosColumnConfig set Display=1,etypeid=@etypeid where posid=@posid");
                }
            }
        }
    }
}
