/*
 * Queries current stock quantities for an outbound selection through the same
 * GP_QuerystockQuantity procedure as the inbound source, and drops service items from the result.
 * The constructor stores the arguments in queryParams and rewrites the outIsCombineds flag list as
 * digits. DoQuery passes the stored values after the current user's ID, then hands the table to
 * GetResult, which removes each row whose isservice is "1". AddSummaryItems lists the same ten
 * quantity columns as the inbound source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

using SummaryItemCollection = Carpa.Web.Script.SummaryItemCollection;

namespace CarpaServer.Common
{
    [Serializable]
    public class OutStockInTimeDataSource : XWDbPagerDataSource<QueryOutStockInTimeDataParams>
    {
        /// <summary>
        /// outIsCombineds must not be null, since its Length is read; usercode takes the slot that
        /// the inbound source fills with a product ID.
        /// </summary>
        public OutStockInTimeDataSource(string usercode,string qty, string isunittwo,
            string ktypeid, string stypeid, string cargoidin, string cargofullnamein, 
            string outcargoid, string outcargofullname, string outgoodsnumbers,
            string outProduceDates, string outValidDates, string outItemIDs, string outIsCombineds,int isap)
            : base(UserInfo.ConnectionString)
        {
            queryParams.usercode = usercode;
            queryParams.qty = qty;
            queryParams.isunittwo = isunittwo;
            queryParams.ktypeid = ktypeid;
            queryParams.stypeid = stypeid;
            queryParams.cargoidin = cargoidin;
            queryParams.cargofullnamein = cargofullnamein;
            queryParams.outcargoid = outcargoid;
            queryParams.outcargofullname = outcargofullname;
            queryParams.outgoodsnumbers = outgoodsnumbers;
            queryParams.outProduceDates = outProduceDates;
            queryParams.outValidDates = outValidDates;
            queryParams.outItemIDs = outItemIDs;
            queryParams.outIsCombineds = outIsCombineds == "False" ? "0" : "1";
            if (outIsCombineds.Length > 0 && !outIsCombineds.Contains("|"))
                queryParams.outIsCombineds = outIsCombineds == "False" ? "0" : "1";
            // "|" alone is stored as an empty string; anything else, for example "False|True", is
            // stored as given before the replacements below.
            if (outIsCombineds == "|") queryParams.outIsCombineds = "";
            else queryParams.outIsCombineds = outIsCombineds;
            queryParams.isap = isap;
            // Each replacement is case-sensitive, so both capitalised and lower-case words are
            // handled: "false|True" becomes "0|1".
            queryParams.outIsCombineds = queryParams.outIsCombineds.Replace("False", "0");
            queryParams.outIsCombineds = queryParams.outIsCombineds.Replace("True", "1");
            queryParams.outIsCombineds = queryParams.outIsCombineds.Replace("false", "0");
            queryParams.outIsCombineds = queryParams.outIsCombineds.Replace("true", "1");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Values go in unnamed, by position, so usercode must stay second, directly after the
            // user ID, to reach the parameter the inbound source fills with ptypeid.
            return GetResult(dbHelper.ExecuteProcedure("GP_QuerystockQuantity", 
                new object[] { UserInfo.UserID, queryParams.usercode, queryParams.ktypeid, 
                    queryParams.qty, queryParams.isunittwo, queryParams.stypeid, queryParams.cargoidin,
                    queryParams.cargofullnamein, queryParams.outcargoid, queryParams.outcargofullname,
                    queryParams.outgoodsnumbers, queryParams.outProduceDates, queryParams.outValidDates,
                    queryParams.outItemIDs, queryParams.outIsCombineds,queryParams.isap }));
        }
        /// <summary>
        /// Rows flagged as service are gathered first and deleted afterwards, so deletion never
        /// shifts rows under the index loop; rows with isservice 1, 1, 0 leave only the last one.
        /// </summary>
        private DataTable GetResult(DataTable dt)
        {
            ArrayList dars = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // DBNull passes this test and converts to an empty string, so rows with no
                // isservice value stay in the result.
                if (dt.Rows[i]["isservice"]!=null)
                {
                    if ( dt.Rows[i]["isservice"].ToString() == "1")
                    {
                        dt.Rows[i]["kfhqty"] = 0;
                        dt.Rows[i]["rqty"] = 0;
                        dars.Add(dt.Rows[i]);
                    }
                }
            }

            for (int i = 0; i < dars.Count; i++)
            {
                DataRow dr = (DataRow)dars[i];
                dt.Rows.Remove(dr);
            }
            return dt;
        }
        /// <summary>
        /// Lists the ten result columns treated as summary items, in the same order as the inbound
        /// source.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("factqty");
            items.Add("rqty");
            items.Add("cqty");
            items.Add("kfhqty");
            items.Add("bqty");
            items.Add("buyorderqty");
            items.Add("saleorderqty");
            items.Add("salecanqty"); 
            items.Add("wxqty");        }
    }
}
