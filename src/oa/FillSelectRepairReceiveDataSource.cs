/*
 * Runs the repair-receive search behind a bill selection screen. The constructor stores the page's
 * query parameters, and DoQuery turns them into stored-procedure parameters and runs
 * Web_SearchRepairReceive. When rows come back, it looks up an account pair through Web_GetAtype
 * and stamps that pair onto every row.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.Web;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CarpaServer.Utils;
namespace CarpaServer.Common
{
    /// <summary>
    /// FillSelectRepairReceiveDataSource 的摘要说明
    /// 维修接单填充选择单界面数据
    /// </summary>
    [Serializable]
    public class FillSelectRepairReceiveDataSource : XWDbPagerDataSource
    {
        public FillSelectRepairReceiveDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // DoQuery reads every filter from this stored object, so keys missing at query time
            // fall back to defaults there.
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@chvBillType", queryParams["billtype"]);
            // Both date bounds default to AppUtils.GetCruDate when their key is absent.
            dbHelper.AddParameter("@chvStartDate", !queryParams.ContainsKey("startdate") ? AppUtils.GetCruDate() : queryParams["startdate"]);
            dbHelper.AddParameter("@chvEndDate", !queryParams.ContainsKey("enddate") ? AppUtils.GetCruDate() : queryParams["enddate"]);
            // Optional filters send an empty string when the key is absent, but a present key
            // holding null passes null.
            dbHelper.AddParameter("@chvBTypeID", !queryParams.ContainsKey("dealbtypeid") ? "" : queryParams["dealbtypeid"]);
            dbHelper.AddParameter("@chvKTypeID", !queryParams.ContainsKey("ktypeid") ? "" : queryParams["ktypeid"]);
            dbHelper.AddParameter("@chvETypeID", !queryParams.ContainsKey("etypeid") ? "" : queryParams["etypeid"]);
            dbHelper.AddParameter("@chvDTypeID", !queryParams.ContainsKey("dtypeid") ? "" : queryParams["dtypeid"]);
            dbHelper.AddParameter("@chvBillCode", !queryParams.ContainsKey("billcode") ? "" : queryParams["billcode"]);
            dbHelper.AddParameter("@chvLinkMan", !queryParams.ContainsKey("linkman") ? "" : queryParams["linkman"]);
            dbHelper.AddParameter("@chvLinkTel", !queryParams.ContainsKey("linktel") ? "" : queryParams["linktel"]);
            dbHelper.AddParameter("@chvPtypeId", !queryParams.ContainsKey("ptypeid") ? "" : queryParams["ptypeid"]);
             dbHelper.AddParameter("@chvSerial", !queryParams.ContainsKey("serial") ? "" : queryParams["serial"]);
             dbHelper.AddParameter("@stypeid", !queryParams.ContainsKey("stypeid") ? "" : queryParams["stypeid"]);
            // repairstate is read through GetValue<int> with no ContainsKey check, while isini and
            // billtype fall back to 0.
            dbHelper.AddParameter("@repairstate", queryParams.GetValue<int>("repairstate"));
            dbHelper.AddParameter("@IsIni", !queryParams.ContainsKey("isini") ? 0 : queryParams["isini"]);
            dbHelper.AddParameter("@billtype", !queryParams.ContainsKey("billtype") ? 0 : queryParams["billtype"]);
            DataTable dt = dbHelper.ExecuteProcedure("Web_SearchRepairReceive");
            // An empty result returns early, skipping Web_GetAtype, so the table then has no
            // atypeid1 columns.
            if (dt.Rows.Count == 0) return dt;
            int rt = 0;
            DataTable dt1 = dbHelper.ExecuteProcedureAndReturnValue("Web_GetAtype", out rt, new object[] { queryParams.GetValue<string>("billtype"), queryParams.GetValue<string>("stypeid",""), UserInfo.UserID });
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                // These columns exist only when Web_GetAtype returned a row, so callers must allow
                // for them being absent.
                DataColumn dt_column1 = new DataColumn("atypeid1");
                DataColumn dt_column2 = new DataColumn("atypeid1name");
                dt.Columns.Add(dt_column1);
                dt.Columns.Add(dt_column2);
                foreach (DataRow row in dt.Rows)
                {
                    // Only the first lookup row is used, so 20 search rows all receive the same
                    // atypeid1 and atypeid1name.
                    row["atypeid1"] = dt1.Rows[0]["atypeid1"];
                    row["atypeid1name"] = dt1.Rows[0]["atypeid1name"];
                }
            }
            return dt;
        }
    }
}
