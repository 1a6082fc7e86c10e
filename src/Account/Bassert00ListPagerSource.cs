/*
 * Runs the Web_IniBalanceSheetQuery stored procedure with the page's parameters and adds up two
 * total columns for the page summary. DoQuery recomputes sumQty and sumQty1 on every run, and
 * AddSummaryItems reports whatever those fields hold from the latest run.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.Web.Framework;
using Carpa.Web.Framework.HtmlHelpers;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Account
{
    [Serializable]
    public class Bassert00ListPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Running sums of total and total1. They stay 0 until DoQuery has run.
        /// </summary>
        decimal sumQty = 0;
        decimal sumQty1 = 0; 
        [NonSerialized]
        DataTable table = null;
        public Bassert00ListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams becomes the caller's own hash, so every write below also shows up in
            // pageParams.
            this.queryParams = pageParams;
            this.queryParams["szFlag"] = "bassert00";
            this.queryParams["szPeriod"] = "";
            this.queryParams["OperatorID"] = UserInfo.UserID;

            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            this.queryParams.CheckSetValue("ifdate", 0);
            this.queryParams.CheckSetValue("startdate", pageParams.GetValue<string>("startdate", string.Empty));
            this.queryParams.CheckSetValue("enddate", pageParams.GetValue<string>("enddate", string.Empty));
            this.queryParams.CheckSetValue("hidezero", 0);
            this.queryParams["itemLeveal"] = 10;
             
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The sums are reset here so that a repeated query does not add onto the previous
            // run's sums.
            sumQty = 0;
            sumQty1 = 0; 
            this.table=  AppUtilsFunction.ExecuteProcedure("Web_IniBalanceSheetQuery", this.queryParams);
            foreach (DataRow row in table.Rows)
            { 
                // A row counts only when its typeid text is shorter than 9 characters. A DBNull
                // typeid gives an empty string of length 0, so that row counts too. For example,
                // typeid "00001" with total 100 adds 100, while a 9-character typeid adds nothing.
                if ((row["typeid"].ToString().Length) < 9)
                {
                    if (row["total"] != DBNull.Value)
                    {
                        sumQty += Convert.ToDecimal(row["total"]);
                    }
                }
                // The same rule applies to typeid1 and total1, which are summed separately.
                if ((row["typeid1"].ToString().Length) < 9)
                {
                    if (row["total1"] != DBNull.Value)
                    {
                        sumQty1 += Convert.ToDecimal(row["total1"]);
                    }
                }
            }

            return table;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total", sumQty);
            items.Add("total1", sumQty1);
        }
    }
}
