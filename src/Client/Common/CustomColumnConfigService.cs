/*
 * Serves a page for renaming columns per menu. Initialize loads the current user's column settings
 * for the page's menuname parameter into Context, and SaveColumnConfig writes the edited names
 * back as a table of rows. QueryCustomColumn sets the checkUseAllOperator field as a side effect,
 * so Initialize has to call it before it copies that field into Context.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Newtonsoft.Json;
using Carpa.Web.Framework;

namespace CarpaServer.Common
{
    public class CustomColumnConfigService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CustomColumnConfigDataSouce"] = QueryCustomColumn(PageParams.GetValue<string>("menuname", ""));
            Context["menuname"] = PageParams.GetValue<string>("menuname", "");
            Context["UseAllOperator"] = checkUseAllOperator;
        }

        /// <summary>
        /// Holds whether the last QueryCustomColumn result had a UseAllOperator value other than
        /// "0" in its first row. It stays false until that method runs.
        /// </summary>
        private bool checkUseAllOperator = false;

        [WebMethod]
        public DataTable QueryCustomColumn(string MenuName)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@MenuName", MenuName);
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                DataTable dt = dbHelper.ExecuteProcedure("Web_CustomColumn");
                // Only the first row is read, so the procedure must return at least one row. Any
                // value other than "0", such as "1" or an empty string, gives true.
                checkUseAllOperator = (dt.Rows[0]["UseAllOperator"].ToString() == "0" ? 0 : 1) == 1;
                return dt;
            }
        }

        [WebMethod]
        public bool SaveColumnConfig(IHashObject data, string menuname)
        {
            string columnConfigID = string.Empty;
            string sql = string.Empty;
            string[] detailProperty = { "modifiedcolumnname", "menuname", "defaultcolumnname" };
            DataTable dt = new DataTable();
            foreach (string name in detailProperty)
            {
                dt.Columns.Add(name);
            }
            // Each entry of the "data" list becomes one row that pairs its edited and default
            // column names with the menu name passed in. An empty list still sends a table, just
            // with no rows.
            foreach (HashObject hash in data.GetValue<IList>("data"))
            {
                int index = 0;
                DataRow row = dt.NewRow();
                row[detailProperty[index++]] = hash["modifiedcolumnname"];
                row[detailProperty[index++]] = menuname;
                row[detailProperty[index++]] = hash["defaultcolumnname"];
                dt.Rows.Add(row);
            }
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@usealloperator", data["usealloperator"]);
                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                dbHelper.AddParameter("@details", dt);
                dbHelper.AddParameter("@menuname", menuname);
                try
                {
                    dbHelper.ExecuteReturnValueProcedure("GP_SaveCustomColumn");
                    return true;
                }
                catch (Exception)
                {
                    // Any exception from the save procedure reaches the caller only as false.
                    return false;
                }
            }
        }
    }
}
