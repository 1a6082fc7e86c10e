/*
 * Paged data source for the login user list. It runs Gp_LoginUserList with the employee, user code
 * and name filters, using empty strings for keys the page does not send. For each user other than
 * "00001" it joins that user's bound MAC addresses and disk numbers into one semicolon-separated
 * field. When the page sends containAdmin and currentUserID, it can also drop the admin row and
 * the current user's row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.QP.Base;

namespace CarpaServer.Service
{
    public class UserConfigBasePagerSourceNeW : XWDbPagerDataSource
    {
        public UserConfigBasePagerSourceNeW(IHashObject pageParams)
            : base(UserInfo.DataOperateServerConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            IDictionary<string, object> param = (IDictionary<string, object>)queryParams;
            dbHelper.AddParameter("ETypeID", param.ContainsKey("etypeid") ? param["etypeid"] : string.Empty);
            dbHelper.AddParameter("UserCode", param.ContainsKey("usercode") ? param["usercode"] : string.Empty);
            dbHelper.AddParameter("FullName", param.ContainsKey("fullname") ? param["fullname"] : string.Empty);
            DataTable table = dbHelper.ExecuteProcedure("Gp_LoginUserList");
            DataTable macTable;
            string etypeId = string.Empty;
            string macAddress = string.Empty;
            string hardDiskNo = string.Empty;
            foreach (DataRow row in table.Rows)
            {
                // A literal "null" text in ipmax is shown as an empty cell.
                if (row["ipmax"].ToString() == "null")
                {
                    row["ipmax"] = string.Empty;
                }
                etypeId = row["etypeid"].ToString();
                // The "00001" user gets no bound-device lookup, so its MAC and disk fields stay
                // empty.
                if (etypeId != "00001")
                {
                    dbHelper.AddParameter("@etypeid", etypeId);
                    macTable = dbHelper.ExecuteSQL("SELECT * FROM  etypemacandip WHERE etypeid=@etypeid");
                    if (macTable != null)
                    {
                        foreach (DataRow macRow in macTable.Rows)
                        {
                            macAddress = macAddress + macRow["macaddress"] + ";";
                            hardDiskNo = hardDiskNo + macRow["harddiskno"] + ";";
                        }
                    }
                }
                // Two bound rows "A" and "B" build "A;B;", and TrimEnd gives "A;B"; the
                // accumulators are reset after each user so values do not carry over to the next
                // row.
                row["macaddress"] = macAddress.TrimEnd(';');
                row["harddiskno"] = hardDiskNo.TrimEnd(';');
                macAddress = string.Empty;
                hardDiskNo = string.Empty;
            }

            DataRow adminRow = null;
            DataRow selfRow = null;
            // Both rows are found first and removed afterwards, so removing one does not shift the
            // loop over the other; containSelf is read as a bool whenever this block runs.
            if (param.ContainsKey("containAdmin") && param.ContainsKey("currentUserID"))
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (table.Rows[i]["etypeid"].ToString() == "00001")
                        adminRow = table.Rows[i];
                    else if (table.Rows[i]["etypeid"].ToString() == param["currentUserID"].ToString())
                        selfRow = table.Rows[i];
                }
                if (!(bool)param["containAdmin"] && adminRow != null)
                {
                    table.Rows.Remove(adminRow);
                }
                if (!(bool)param["containSelf"] && selfRow != null)
                {
                    table.Rows.Remove(selfRow);
                }
            }
            return table;
        }
    }
}
