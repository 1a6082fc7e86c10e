/*
 * Builds paged rows for a report from BassertPageHelper.List and keeps two running totals for the
 * grid's summary line. The constructor fills the query parameters from the current user and the
 * page. DoQuery then fetches the table and sums the "total" and "total1" columns over rows whose
 * type id is shorter than nine characters. AddSummaryItems reports the sums left by the most
 * recent DoQuery.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;  
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;


using Carpa;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.UI.Windows;
using Carpa.Web.UI;   
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.XiWa.Web.XWebInfo;


namespace CarpaServer.Account
{
    [Serializable]
    public class BassertPagerSource : XWDbPagerDataSource
    {
        public BassertPagerSource(IHashObject pageParams)
            :
                base(UserInfo.ConnectionString)
        {
            // queryParams holds the same object as pageParams, so the values set below are also
            // visible to the caller.
            this.queryParams = pageParams;


            queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams.CheckSetValue("period", "");
            queryParams.CheckSetValue("szFlag", "bassert");
            queryParams.CheckSetValue("ifdate", 1);
            // This reads the page's own startdate back from the same object, so a missing value
            // becomes an empty string.
            queryParams.CheckSetValue("startdate", pageParams.GetValue<string>("startdate", string.Empty));
            queryParams.CheckSetValue("hidezero", 0);
            // The page's "leveal" value, or 10 if absent, is stored under the key "itemLeveal".
            queryParams.CheckSetValue("itemLeveal", pageParams.GetValue<int>("leveal", 10));
            queryParams.CheckSetValue("year", DateTime.Now.Year);
        }
        /// <summary>
        /// The totals are plain fields and are serialized with the source, while the table below is
        /// not.
        /// </summary>
        decimal sumQty = 0;//合计
        decimal sumQty1 = 0;//合计
        [NonSerialized]
        private System.Data.DataTable table = null;
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The totals are reset on each query so that repeated queries do not add up.
            sumQty = 0;
            sumQty1 = 0;
            table = BassertPageHelper.List(queryParams);

            foreach (DataRow dr in table.Rows)
            {
                // Only type ids under nine characters count, so "00001" is summed and "000010001"
                // is not; null totals are skipped.
                if (dr["typeid"].ToString().Length < 9)
                {
                    if (dr["total"] != DBNull.Value)
                    {
                        sumQty += Convert.ToDecimal(dr["total"]);
                    }
                }

                if (dr["typeid1"].ToString().Length < 9)
                {
                    if (dr["total1"] != DBNull.Value)
                    {
                        sumQty1 += Convert.ToDecimal(dr["total1"]);
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// This must run after DoQuery, or it reports zeros.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total", sumQty);
            items.Add("total1", sumQty1);
        }

       
    }
}
