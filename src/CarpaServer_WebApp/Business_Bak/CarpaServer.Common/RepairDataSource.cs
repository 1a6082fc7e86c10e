/*
 * Searches repair receipts for the repair-send bill and post-processes their serial numbers. The
 * constructor fixes a store ID, falling back to the user's own. DoQuery binds each filter as a
 * named parameter, substituting defaults for absent keys, and runs Web_SearchRepairReceive. It
 * then adds a newserial column and strips the first and last characters from every serial, also
 * writing a copy with "я" separators changed to ";".
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;



namespace CarpaServer.Common
{
    /// <summary>
    /// 送修单――返修数据源
    /// </summary>
    [Serializable]
    public class FillSelectRepairSendDataSource:XWDbPagerDataSource
    {
        public FillSelectRepairSendDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            queryParams = pageParams;
            // An empty or missing stypeid falls back to UserInfo.StypeID, so the key always holds
            // a value.
            queryParams["stypeid"] = string.IsNullOrEmpty(pageParams.GetValue<string>("stypeid")) ? UserInfo.StypeID :pageParams.GetValue<string>("stypeid");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@chvBillType", queryParams["billtype"]);
            // Missing start and end dates both default to AppUtils.GetCruDate(), so by default the
            // range begins and ends on that same value.
            dbHelper.AddParameter("@chvStartDate", !queryParams.ContainsKey("startdate") ? AppUtils.GetCruDate() : queryParams["startdate"]);
            dbHelper.AddParameter("@chvEndDate", !queryParams.ContainsKey("enddate") ? AppUtils.GetCruDate() : queryParams["enddate"]);
            dbHelper.AddParameter("@chvBTypeID", !queryParams.ContainsKey("btypeid") ? "" : queryParams["btypeid"]); //往来单位编码
            dbHelper.AddParameter("@chvKTypeID", !queryParams.ContainsKey("ktypeid") ? "" : queryParams["ktypeid"]); //仓库编码
            dbHelper.AddParameter("@chvETypeID", !queryParams.ContainsKey("etypeid") ? "" : queryParams["etypeid"]); //业务员编码
            dbHelper.AddParameter("@chvDTypeID", !queryParams.ContainsKey("dtypeid") ? "" : queryParams["dtypeid"]); //制单员
            dbHelper.AddParameter("@chvBillCode", !queryParams.ContainsKey("billcode") ? "" : queryParams["billcode"]);//单号
            dbHelper.AddParameter("@chvLinkMan", !queryParams.ContainsKey("linkman") ? "" : queryParams["linkman"]);//所属人
            dbHelper.AddParameter("@chvLinkTel", !queryParams.ContainsKey("linktel") ? "" : queryParams["linktel"]);//联系电话
            dbHelper.AddParameter("@chvPtypeId", !queryParams.ContainsKey("ptypeid") ? "" : queryParams["ptypeid"]);//产品编号
            dbHelper.AddParameter("@chvSerial", !queryParams.ContainsKey("serial") ? "" : queryParams["serial"]);//产品序列号
            // No ContainsKey fallback is needed here, because the constructor always sets stypeid.
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);

            dbHelper.AddParameter("@IsIni", !queryParams.ContainsKey("isini") ? 0 : queryParams["isini"]);//是否用户进入加载默认数据
            DataTable dt = dbHelper.ExecuteProcedure("Web_SearchRepairReceive");
            // The column is added after the procedure returns, so it exists only in this table and
            // starts empty on every row.
            DataColumn dc = new DataColumn();
            dc.ColumnName = "newserial";
            dt.Columns.Add(dc);
            foreach (DataRow row in dt.Rows)
            {
                // The as cast yields null for DBNull or any non-string value, so such rows get
                // empty strings in both columns.
                string serial = row["serial"] as string;
                if(string.IsNullOrEmpty(serial))
                {
                    row["serial"] = "";
                    row["newserial"] = "";
                }else{
                    // The first and last characters are dropped, so "#A1яB2#" gives serial "A1яB2"
                    // and newserial "A1;B2"; a one-character serial gives length -1, and Substring
                    // throws.
                    row["serial"] = serial.Substring(1, serial.Length - 2);
                    row["newserial"] = serial.Substring(1, serial.Length - 2).Replace("я",";");
                }
            }
            return dt;
        }

    }
}
