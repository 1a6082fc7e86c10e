/*
 * Lists login users for a pager. DoQuery runs Gp_LoginUserList, filtered by user code and full
 * name, and fills each row's macaddress and harddiskno from etypemacandip. It then, depending on
 * the flags, removes the row whose etypeid is 00001 and the current user's row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CarpaServer.BusinessData;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    [Serializable]
    public class UserConfigBasePagerSource : XWDbPagerDataSource
    {
        public UserConfigBasePagerSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("ETypeID", UserInfo.UserID);
            // A missing usercode or fullname key is sent as an empty string rather than left out.
            dbHelper.AddParameter("UserCode", queryParams.ContainsKey("usercode") ? queryParams["usercode"] : string.Empty);
            dbHelper.AddParameter("FullName", queryParams.ContainsKey("fullname") ? queryParams["fullname"] : string.Empty);
            DataTable dt = dbHelper.ExecuteProcedure("Gp_LoginUserList");
            DataTable dtTemp;
            string etypeid = string.Empty;
            string macaddress = string.Empty;
            string harddiskno = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // A literal text "null" in ipmax is replaced with an empty string.
                if (dr["ipmax"].ToString() == "null")
                {
                    dr["ipmax"] = string.Empty;
                }

                etypeid = dr["etypeid"].ToString();

                // Rows with etypeid 00001 get no lookup, so their macaddress and harddiskno stay
                // empty. Single quotes are doubled because the ID is spliced into the SQL text.
                if (etypeid != "00001")
                {
                    dtTemp = dbHelper.ExecuteSQL(string.Format("SELECT * FROM  etypemacandip WHERE etypeid='{0}'", etypeid.Replace("'", "''")));
                    if (dtTemp != null)
                    {
                        foreach (DataRow dr2 in dtTemp.Rows)
                        {
                            // Values are joined with ';' and the trailing one is trimmed below, so
                            // values A and B give "A;B".
                            macaddress += dr2["macaddress"] + ";";
                            harddiskno += dr2["harddiskno"] + ";";
                        }
                    }
                }

                dr["macaddress"] = macaddress.TrimEnd(';');
                dr["harddiskno"] = harddiskno.TrimEnd(';');

                // The accumulators are reset for each row; without this, each user would also show
                // the addresses of the users before it.
                macaddress = string.Empty;
                harddiskno = string.Empty;
            }
            DataRow drAdmin = null;
            DataRow drAdminSelf = null;
            // Filtering happens only when both containAdmin and currentUserID are present. Rows
            // are found first and removed afterwards, so no removal shifts the indexes being
            // scanned. Because of the else-if, the 00001 row is never taken as the current user's
            // row.
            if (queryParams.ContainsKey("containAdmin") && queryParams.ContainsKey("currentUserID"))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["etypeid"].ToString() == "00001") drAdmin = dt.Rows[i];
                    else if (dt.Rows[i]["etypeid"].ToString() == queryParams["currentUserID"].ToString()) drAdminSelf = dt.Rows[i];
                }

                if (!(bool)queryParams["containAdmin"])
                {
                    if (drAdmin != null)
                        dt.Rows.Remove(drAdmin);
                }
                // The current user's row is removed only when containSelf is present and false; if
                // containSelf is missing, the row is kept.
                if (queryParams.ContainsKey("containSelf") && !(bool)queryParams["containSelf"])
                {
                    if (drAdminSelf != null)
                        dt.Rows.Remove(drAdminSelf);
                }
            }

            return dt;
        }
    }
}
