/*
 * Searches repair receive records for a pager and tags each returned row with a default category.
 * DoQuery binds the page parameters to Web_SearchRepairReceive, filling an absent date with the
 * current date and an absent text filter with an empty string. If rows come back, it asks
 * Web_GetAtype for the category and copies that result's first row into two added columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class FillSelectRepairCallDataSource : XWDbPagerDataSource
    {
        public FillSelectRepairCallDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The operator is always the current user, never a page parameter.
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            // billtype has no fallback, unlike the keys below, so callers must supply it.
            dbHelper.AddParameter("@chvBillType", ((IDictionary<string, object>)queryParams)["billtype"]);
            // Only a missing key triggers the fallback, not a null or empty value; a request
            // lacking both startdate and enddate passes the current date as start and end.
            dbHelper.AddParameter("@chvStartDate", !((IDictionary<string, object>)queryParams).ContainsKey("startdate") ? AppUtils.GetCruDate() : ((IDictionary<string, object>)queryParams)["startdate"]);
            dbHelper.AddParameter("@chvEndDate", !((IDictionary<string, object>)queryParams).ContainsKey("enddate") ? AppUtils.GetCruDate() : ((IDictionary<string, object>)queryParams)["enddate"]);
            dbHelper.AddParameter("@chvBTypeID", !((IDictionary<string, object>)queryParams).ContainsKey("btypeid") ? "" : ((IDictionary<string, object>)queryParams)["btypeid"]);
            dbHelper.AddParameter("@chvKTypeID", !((IDictionary<string, object>)queryParams).ContainsKey("ktypeid") ? "" : ((IDictionary<string, object>)queryParams)["ktypeid"]);
            dbHelper.AddParameter("@chvETypeID", !((IDictionary<string, object>)queryParams).ContainsKey("etypeid") ? "" : ((IDictionary<string, object>)queryParams)["etypeid"]);
            dbHelper.AddParameter("@chvDTypeID", !((IDictionary<string, object>)queryParams).ContainsKey("dtypeid") ? "" : ((IDictionary<string, object>)queryParams)["dtypeid"]);
            dbHelper.AddParameter("@chvBillCode", !((IDictionary<string, object>)queryParams).ContainsKey("billcode") ? "" : ((IDictionary<string, object>)queryParams)["billcode"]);
            dbHelper.AddParameter("@chvLinkMan", !((IDictionary<string, object>)queryParams).ContainsKey("linkman") ? "" : ((IDictionary<string, object>)queryParams)["linkman"]);
            dbHelper.AddParameter("@chvLinkTel", !((IDictionary<string, object>)queryParams).ContainsKey("linktel") ? "" : ((IDictionary<string, object>)queryParams)["linktel"]);
            dbHelper.AddParameter("@chvPtypeId", !((IDictionary<string, object>)queryParams).ContainsKey("ptypeid") ? "" : ((IDictionary<string, object>)queryParams)["ptypeid"]);
            dbHelper.AddParameter("@chvSerial", !((IDictionary<string, object>)queryParams).ContainsKey("serial") ? "" : ((IDictionary<string, object>)queryParams)["serial"]);
            dbHelper.AddParameter("@stypeid", !((IDictionary<string, object>)queryParams).ContainsKey("stypeid") ? "" : ((IDictionary<string, object>)queryParams)["stypeid"]);
            // isini falls back to the number 0 rather than an empty string.
            dbHelper.AddParameter("@IsIni", !((IDictionary<string, object>)queryParams).ContainsKey("isini") ? 0 : ((IDictionary<string, object>)queryParams)["isini"]);
            DataTable table;

            table = dbHelper.ExecuteProcedure("Web_SearchRepairReceive");
            
            // An empty result returns at once and skips the category lookup, so an empty table
            // carries neither atypeid1 column.
            if (table.Rows.Count == 0)
                return table;
            
            /*获取默认分类*/
            int existTable = 0;
            // The category depends on billtype, stypeid (empty when absent) and the user; the
            // procedure's return value goes to existTable.
            DataTable atypeTable = dbHelper.ExecuteProcedureAndReturnValue("Web_GetAtype", out existTable, queryParams.GetValue<string>("billtype"), queryParams.GetValue<string>("stypeid",""),UserInfo.UserID);
            if (atypeTable != null && atypeTable.Rows.Count != 0)
            {
                DataColumn atypeid1 = new DataColumn("atypeid1");
                DataColumn atypeid1name = new DataColumn("atypeid1name");
                // The columns are added only when a category is found, so callers must cope with
                // their absence; Add throws if the search result already has a column of either
                // name.
                table.Columns.Add(atypeid1);
                table.Columns.Add(atypeid1name);
                foreach (DataRow row in table.Rows)
                {
                    // Only the first category row is read, so every search row gets the same
                    // default.
                    row["atypeid1"] = atypeTable.Rows[0]["atypeid1"];
                    row["atypeid1name"] = atypeTable.Rows[0]["atypeid1name"];
                }
               
            }

            return table;
        }
    }

}
