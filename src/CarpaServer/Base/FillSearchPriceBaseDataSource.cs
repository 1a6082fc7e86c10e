/*
 * Runs the Web_SearchPriceBaseData stored procedure with seven filter strings and reshapes each
 * returned row for display. The constructor stores the filters in queryParams, and the pager base
 * later calls DoQuery, which reads them back, using the connection string from UserInfo. Each
 * row's stypedata text is split into two new columns. Three flag columns are turned into "否" or
 * "是" text.
 */
using System;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class FillSearchPriceBaseDataSource : XWDbPagerDataSource<FillSearchPriceBaseDataQueryParams>
    {
        public FillSearchPriceBaseDataSource(string priceusercode, string pricefullname, string cid, string stypeid, string state,string explain,string comment)
            : base(UserInfo.ConnectionString)
        {
            queryParams.priceusercode = priceusercode;
            queryParams.pricefullname = pricefullname;
            queryParams.cid = cid;
            queryParams.stypeid = stypeid;
            queryParams.state = state;
            queryParams.explain = explain;
            queryParams.comment = comment;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_SearchPriceBaseData", queryParams.priceusercode, queryParams.pricefullname, queryParams.cid, queryParams.stypeid, queryParams.state, queryParams.explain, queryParams.comment);
            // The two added columns stay empty on rows whose stypedata yields fewer than two
            // parts.
            DataColumn idColumn = new DataColumn("stypeids");
            DataColumn nameColumn = new DataColumn("stypenames");
            dt.Columns.Add(idColumn);
            dt.Columns.Add(nameColumn);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["stypedata"] != null)
                {
                    // Example: "a,b,#1,2," splits into "a,b," and "1,2,". RemoveEmptyEntries keeps
                    // each part non-empty, so the Remove calls below never get a negative length.
                    string[] types = dt.Rows[i]["stypedata"].ToString().Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    if (types.Length > 1)
                    {
                        // The second part becomes the ids and the first becomes the names, each
                        // without its last character; in the example these are "1,2" and "a,b".
                        dt.Rows[i]["stypeids"] = types[1].Remove(types[1].Length - 1);
                        dt.Rows[i]["stypenames"] = types[0].Remove(types[0].Length - 1);
                    }
                }
                if (dt.Rows[i]["isfreeprice"] != null)
                {
                    // Only the exact text "0" maps to "否"; any other value, including empty text,
                    // becomes "是".
                    if (dt.Rows[i]["isfreeprice"].ToString() == "0")
                        dt.Rows[i]["isfreeprice"] = "否";
                    else
                        dt.Rows[i]["isfreeprice"] = "是";
                }
                if (dt.Rows[i]["isunitprice"] != null)
                {
                    if (dt.Rows[i]["isunitprice"].ToString() == "0")
                        dt.Rows[i]["isunitprice"] = "否";
                    else
                        dt.Rows[i]["isunitprice"] = "是";
                }
                if (dt.Rows[i]["isdiscount"] != null)
                {
                    if (dt.Rows[i]["isdiscount"].ToString() == "0")
                        dt.Rows[i]["isdiscount"] = "否";
                    else
                        dt.Rows[i]["isdiscount"] = "是";
                }

            }
            return dt;
        }
    }
}
