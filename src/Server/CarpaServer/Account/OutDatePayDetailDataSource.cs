/*
 * Pages the Web_OutDate_Pay procedure after copying the caller's date, comment and type keys into
 * the names passed to it, and sums totalmoney and lefttotalmoney in the footer. DoQuery scans the
 * rows for a totalmoney of "***" and records this in a field that AddSummaryItems reads. The
 * footer therefore reflects the data only when the query has run first.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Linq.Properties;

namespace CarpaServer.Account
{
    [Serializable]
    public class OutDatePayDetailDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Starts true and is only ever set to false, so a single "***" result keeps the footer
        /// showing "***" for the life of the instance.
        /// </summary>
        bool showcostprice = true;
        public OutDatePayDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            AppUtils.setDefaultValue(queryParams, "etypeid", UserInfo.PublicManEty);
            AppUtils.setDefaultValue(queryParams, "ktypeid", UserInfo.PublicManKty);

            queryParams["lddate1"] = queryParams["startdate"];
            queryParams["lddate2"] = queryParams["enddate"];
            // The qx1 and qx2 values become the xqdate keys, and a missing key is sent as an empty
            // string.
            queryParams["xqdate1"] = queryParams.GetValue<string>("qx1", "");
            queryParams["xqdate2"] = queryParams.GetValue<string>("qx2", "");
            queryParams["tqyj"] = queryParams.GetValue<string>("tqyj", "");
            queryParams["explain"] = queryParams["comment"];
            // The order matters here: explain is copied from comment first, so note also ends up
            // holding the value of comment.
            queryParams["note"] = queryParams["explain"];
            queryParams["querytype"] = queryParams["ntype"];
            queryParams.CheckSetValue("billtype", "");
            queryParams["isLoginHit"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_OutDate_Pay", queryParams);
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["totalmoney"].ToString() == "***")
                {
                    showcostprice = false;
                    // The first "***" found is enough to decide the footer, so the scan stops
                    // there.
                    break;
                }
            }
            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            if (showcostprice)
            {
                items.Add("totalmoney");
                items.Add("lefttotalmoney");
            }
            else
            {
                items.Add("totalmoney", "***");
                items.Add("lefttotalmoney", "***");
            }
        }
    }
}
