/*
 * Supplies paged commission detail rows from the Web_BCommissionDetailQuery procedure and adds
 * split and running-total columns to them. It also provides a static lookup of opening figures
 * from Web_GetCommissinIni. The constructor fixes sorting and fills the shared queryParams.
 * DoQuery refreshes IsReporting before each call and passes the result through FormatData.
 * GetTotal00 runs separately on its own parameters.
 */
using Carpa.Parts;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.Script.Report;
using System;
using System.Collections.Generic;
using System.Data;

namespace CarpaServer.Commission
{
    [Serializable]
    public class CommissionDetailDataSource : XWDbPagerDataSource
    {
        public CommissionDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's pageParams object is used directly, so the keys set below also appear
            // in it.
            queryParams = pageParams;
            queryParams["sortfield"] = "qty";
            queryParams["sorttype"] = "asc";
            queryParams["mtype"] = queryParams["type"];
            queryParams["OperatorID"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            
            // IsReporting is stored as 0 or 1 and refreshed on every query, not once in the
            // constructor.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return FormatData(AppUtilsFunction.ExecuteProcedure("Web_BCommissionDetailQuery", queryParams));
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("nqty");
        }

        private DataTable FormatData(DataTable table)
        {
            decimal iniTotal = 0;

            // These columns start as DBNull, and each row fills exactly one of addtotal or
            // dectotal.
            table.Columns.Add("jetotal", typeof(decimal));
            table.Columns.Add("addtotal", typeof(decimal));
            table.Columns.Add("dectotal", typeof(decimal));
            foreach (DataRow row in table.Rows)
            {
                // For totals 5 then -3: row one gets addtotal 5 and jetotal 5, and row two gets
                // dectotal 3 and jetotal 2.
                if (Convert.ToDecimal(row["total"]) < 0)
                {
                    row["dectotal"] = Math.Abs(Convert.ToDecimal(row["total"]));
                }
                else
                {
                    row["addtotal"] = Math.Abs(Convert.ToDecimal(row["total"]));
                }
                // The running balance follows the row order the procedure returns.
                iniTotal += Convert.ToDecimal(row["total"]);
                row["jetotal"] = iniTotal;
            }
            return table;

        }
        public static HashObject GetTotal00(IDictionary<string,object> queryParams)
        {
            HashObject IniData = new HashObject();
            IniData["qty"] = 0M;
            IniData["total"] = 0M;
            IniData["costtotal"] = 0M;
            string mtype = queryParams["type"].ToString();
            string vtype = "144";
            // Types WB, WK and WJ select vtype 140, and every other type uses 144.
            if (mtype == "WB" || mtype == "WK" || mtype == "WJ") { vtype = "140"; }
            string ptypeid=queryParams["ptypeid"].ToString();
            // "00000" is sent to the procedure as an empty product id.
            if (ptypeid=="00000"){ptypeid="";}

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable itable = new DataTable();
                itable = dbHelper.ExecuteProcedure("Web_GetCommissinIni", new object[] { UserInfo.UserID, ptypeid, queryParams["dealbtypeid"].ToString(), vtype,
                        queryParams["stypeid"].ToString(), queryParams["ptypecategoryid"].ToString() });
                // Only the first row is read. With no rows, qty, total and costtotal stay 0 and
                // nqty is never set.
                foreach (DataRow row in itable.Rows)
                {
                    IniData["qty"] = Convert.ToDecimal(row["iniqty"]);
                    IniData["nqty"] = Convert.ToDecimal(row["ininqty"]);
                    IniData["total"] = Convert.ToDecimal(row["initotal"]);
                    IniData["costtotal"] = Convert.ToDecimal(row["inicosttotal"]);
                    break;
                }
            }
            return IniData;
        }
    
    }
}
