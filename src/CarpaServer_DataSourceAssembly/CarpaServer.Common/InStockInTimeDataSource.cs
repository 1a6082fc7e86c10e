/*
 * Queries current stock quantities for an inbound selection and drops service items from the
 * result. The constructor copies its arguments into queryParams and turns the inIsCombineds flag
 * list into digits. DoQuery sends those values, with the current user's ID, to
 * GP_QuerystockQuantity and passes the returned table to GetResult. GetResult removes every row
 * whose isservice is "1", and AddSummaryItems lists the quantity columns for summaries.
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
    public class InStockInTimeDataSource : XWDbPagerDataSource<QueryInStockInTimeDataParams>
    {
        /// <summary>
        /// inIsCombineds must be non-null, because its Length is read; the other arguments are
        /// stored unchanged.
        /// </summary>
        public InStockInTimeDataSource(string ptypeid, string qty,string isunittwo, 
            string ktypeid, string stypeid, string cargoidin, string cargofullnamein, 
            string outcargoid, string outcargofullname, string ingoodsnumbers,
            string inProduceDates, string inValidDates, string inItemIDs, string inIsCombineds, int isap)
            : base(UserInfo.ConnectionString)
        {
            queryParams.qty = qty;
            queryParams.isunittwo = isunittwo;
            queryParams.ktypeid = ktypeid;
            queryParams.ptypeid = ptypeid;
            queryParams.stypeid = stypeid;
            queryParams.cargoidin = cargoidin;
            queryParams.cargofullnamein = cargofullnamein;
            queryParams.outcargoid = outcargoid;
            queryParams.outcargofullname = outcargofullname;
            queryParams.ingoodsnumbers = ingoodsnumbers;
            queryParams.inProduceDates = inProduceDates;
            queryParams.inValidDates = inValidDates;
            queryParams.inItemIDs = inItemIDs;
            queryParams.inIsCombineds = inIsCombineds == "False" ? "0" : "1";
            if (inIsCombineds.Length > 0 && !inIsCombineds.Contains("|"))
                queryParams.inIsCombineds = inIsCombineds == "False" ? "0" : "1";
            // A lone "|" becomes an empty list; any other value, such as "True|False", is kept as
            // given and rewritten below.
            if (inIsCombineds == "|") queryParams.inIsCombineds = "";
            else queryParams.inIsCombineds = inIsCombineds;
            queryParams.isap = isap;
            // The four case-sensitive replacements turn each flag word into a digit, so
            // "True|false|False" ends as "1|0|0".
            queryParams.inIsCombineds = queryParams.inIsCombineds.Replace("False", "0");
            queryParams.inIsCombineds = queryParams.inIsCombineds.Replace("True", "1");
            queryParams.inIsCombineds = queryParams.inIsCombineds.Replace("false", "0");
            queryParams.inIsCombineds = queryParams.inIsCombineds.Replace("true", "1");
            
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The values are passed without names, so their order must follow the procedure's
            // parameters; here the product ID comes right after the user ID.
            return GetResult(dbHelper.ExecuteProcedure("GP_QuerystockQuantity", 
                new object[] { UserInfo.UserID, queryParams.ptypeid, queryParams.ktypeid,
                    queryParams.qty, queryParams.isunittwo, queryParams.stypeid, queryParams.cargoidin,
                    queryParams.cargofullnamein, queryParams.outcargoid, queryParams.outcargofullname,
                    queryParams.ingoodsnumbers, queryParams.inProduceDates, queryParams.inValidDates,
                    queryParams.inItemIDs, queryParams.inIsCombineds, queryParams.isap}));
        }

        /// <summary>
        /// Matching rows are collected in one pass and removed in a second, because removing inside
        /// the index loop would shift the next row into slot i and skip it; for isservice values 1,
        /// 0, 1 only the middle row is returned.
        /// </summary>
        private DataTable GetResult(DataTable dt)
        {
            ArrayList dars = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A database null is DBNull rather than null, so it passes this check, and its
                // ToString() is empty, so that row is kept.
                if (dt.Rows[i]["isservice"]!=null)
                {
                    if (dt.Rows[i]["isservice"].ToString() == "1")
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
        /// These ten names are result columns; kfhqty and rqty are among them, and they are also
        /// the columns GetResult zeroes on rows it removes.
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
            items.Add("wxqty");
        }
    }
}
