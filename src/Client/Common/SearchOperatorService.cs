/*
 * Supplies a paged list of operators for a selection page. Initialize fixes the query to the
 * current user, with the admin and self rows excluded, and hands it to OperatorBasePagerSource.
 * Its DoQuery runs the operator procedure and fills each row's MAC address and hard disk columns
 * from a second per-operator query. It then drops the admin and current-user rows as the flags
 * require.
 */
using System;
using System.Web;
using System.Data;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Newtonsoft.Json;
using Carpa.Web.Framework;

namespace CarpaServer.Common
{
    [NeedLoginAttribute]
    public class SearchOperatorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["IsMore"] = PageParams.GetValue<bool>("ismore");

            // Both etypeid and currentUserID hold the logged-in user. With containAdmin and
            // containSelf false, DoQuery removes the "00001" row and the user's own row.
            IHashObject pageParams = new HashObject();
            pageParams["etypeid"] = UserInfo.UserID;
            pageParams["optype"] = 1;
            pageParams["containAdmin"] = false;
            pageParams["containSelf"] = false;
            pageParams["currentUserID"] = UserInfo.UserID;

            Context["dataSource"] = new OperatorBasePagerSource(pageParams);
            Context["sysCount"] = 5;
        }

        public class OperatorBasePagerSource : XWDbPagerDataSource
        {
            public OperatorBasePagerSource(IHashObject pageParams)
                : base(UserInfo.DataOperateServerConnectionString)
            {
                queryParams = pageParams;
            }
            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                // Any of these four keys missing from queryParams is sent as an empty string.
                dbHelper.AddParameter("ETypeID", queryParams.ContainsKey("etypeid") ? queryParams["etypeid"] : string.Empty);
                dbHelper.AddParameter("UserCode", queryParams.ContainsKey("usercode") ? queryParams["usercode"] : string.Empty);
                dbHelper.AddParameter("FullName", queryParams.ContainsKey("fullname") ? queryParams["fullname"] : string.Empty);
                dbHelper.AddParameter("filter", queryParams.ContainsKey("filter") ? queryParams["filter"] : string.Empty);
                DataTable dt = dbHelper.ExecuteProcedure("Web_SelectOperator");
                DataTable dtMac;
                string etypeidStr = string.Empty;
                string macList = string.Empty;
                string serverList = string.Empty;

                foreach (DataRow row in dt.Rows)
                {
                    // A literal text "null" in ipmax is blanked so the column shows nothing
                    // instead.
                    if (row["ipmax"].ToString() == "null")
                        row["ipmax"] = string.Empty;
                    etypeidStr = row["etypeid"].ToString();
                    // Operator "00001" gets no lookup, so its macaddress and harddiskno come out
                    // empty.
                    if (etypeidStr != "00001")
                    {
                        dbHelper.AddParameter("@etypeid", etypeidStr);
                        dtMac = dbHelper.ExecuteSQL("SELECT * FROM  etypemacandip WHERE etypeid=@etypeid");
                        if (dtMac != null)
                        {
                            foreach (DataRow row1 in dtMac.Rows)
                            {
                                // Two lookup rows with MAC values AA and BB build "AA;BB;", and
                                // the TrimEnd below turns that into "AA;BB".
                                macList += row1["macaddress"] + ";";
                                serverList += row1["harddiskno"] + ";";
                            }
                        }
                    }
                    row["macaddress"] = macList.TrimEnd(';');
                    row["harddiskno"] = serverList.TrimEnd(';');
                    // Resetting here keeps the next operator's lists from including this
                    // operator's values.
                    macList = string.Empty;
                    serverList = string.Empty;
                }

                DataRow drAdmin = null;
                DataRow drSelf = null;
                if (queryParams.ContainsKey("containAdmin") && queryParams.ContainsKey("currentUserID"))
                {
                    // When the current user is "00001", the else-if means that row counts only as
                    // admin, never as self.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["etypeid"].ToString() == "00001")
                            drAdmin = dt.Rows[i];
                        else if (dt.Rows[i]["etypeid"].ToString() == queryParams["currentUserID"].ToString())
                            drSelf = dt.Rows[i];
                    }
                    // Rows are removed only after the scan, so the indexed loop above is not
                    // shifted while it runs.
                    if (!(bool)(queryParams["containAdmin"]) && drAdmin != null)
                    {
                        dt.Rows.Remove(drAdmin);
                    }
                    if (!(bool)(queryParams["containSelf"]) && drSelf != null)
                    {
                        dt.Rows.Remove(drSelf);
                    }
                }
                return dt;
            }
        }
    }
}
