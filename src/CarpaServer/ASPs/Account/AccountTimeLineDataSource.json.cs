/*
 * Runs the Web_AccountTimeLineQuery procedure for a paged grid and reshapes its result. The
 * constructor renames the request's keys to the procedure's parameter names and fixes the operator
 * to the current user. DoQuery then adds fourteen decimal columns and fills them per row from up
 * to six optional total/ntotal column pairs. AddSummaryItems lists those computed columns for the
 * footer totals, next to ones the procedure returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Web;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using Carpa.Web.Script.DbInterfaces;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data.Common;
using LitJson;
namespace CarpaServer.Account
{
    [Serializable]
    public class AccountTimeLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public AccountTimeLineDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            // Each value is copied under the name the procedure expects, and the original keys
            // ntype, enddate, btypeid and etypeid also stay in the object; user code, full name
            // and ordering are always sent blank.
            this.queryParams["chrInputType"] = this.queryParams["ntype"];
            this.queryParams["chvUserCode"] = "";
            this.queryParams["chvFullName"] = "";
            this.queryParams["chvOrderBy"] = "";
            this.queryParams["chvEndDate"] = this.queryParams["enddate"];
            this.queryParams["chvBTypeId"] = this.queryParams["btypeid"];

            this.queryParams["chvETypeId"] = this.queryParams["etypeid"];
            this.queryParams["chvOperatorID"] = UserInfo.UserID;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("Web_AccountTimeLineQuery", this.queryParams);

            decimal atotal=0;//应收总额
            decimal ntotal=0;//应付总额

            // The computed columns are appended after the query, so the procedure must not return
            // any of these names itself, or DataColumnCollection.Add throws
            // DuplicateNameException.
            table.Columns.Add("sumtotal", typeof(Decimal));
            table.Columns.Add("atotal1", typeof(Decimal));
            table.Columns.Add("atotal2", typeof(Decimal));
            table.Columns.Add("atotal3", typeof(Decimal));
            table.Columns.Add("atotal4", typeof(Decimal));
            table.Columns.Add("atotal5", typeof(Decimal));
            table.Columns.Add("atotal6", typeof(Decimal));
            table.Columns.Add("nsumtotal", typeof(Decimal));
            table.Columns.Add("natotal1", typeof(Decimal));
            table.Columns.Add("natotal2", typeof(Decimal));
            table.Columns.Add("natotal3", typeof(Decimal));
            table.Columns.Add("natotal4", typeof(Decimal));
            table.Columns.Add("natotal5", typeof(Decimal));
            table.Columns.Add("natotal6", typeof(Decimal));
            
            foreach (DataRow row in table.Rows)
            {
                // Both running sums restart per row so each row's sumtotal and nsumtotal count
                // only its own buckets.
                atotal=0;
                ntotal=0;
                // A bucket is used only when the procedure returned its totalN column. Its ntotalN
                // partner must then exist too, and both must hold non-null values, since a missing
                // column throws ArgumentException and Convert.ToDecimal throws on DBNull. Absent
                // buckets leave their atotalN and natotalN cells null.
                if (table.Columns.Contains("total1"))
                {
                    atotal += Convert.ToDecimal(row["total1"]);
                    row["atotal1"] = row["total1"];
                    ntotal += Convert.ToDecimal(row["ntotal1"]);
                    row["natotal1"] = row["ntotal1"];
                }
                if (table.Columns.Contains("total2"))
                {
                    atotal += Convert.ToDecimal(row["total2"]);
                    row["atotal2"] = row["total2"];
                    ntotal += Convert.ToDecimal(row["ntotal2"]);
                    row["natotal2"] = row["ntotal2"];
                }
                if (table.Columns.Contains("total3"))
                {
                    atotal += Convert.ToDecimal(row["total3"]);
                    row["atotal3"] = row["total3"];
                    ntotal += Convert.ToDecimal(row["ntotal3"]);
                    row["natotal3"] = row["ntotal3"];
                }
                if (table.Columns.Contains("total4"))
                {
                    atotal += Convert.ToDecimal(row["total4"]);
                    row["atotal4"] = row["total4"];
                    ntotal += Convert.ToDecimal(row["ntotal4"]);
                    row["natotal4"] = row["ntotal4"];
                }
                if (table.Columns.Contains("total5"))
                {
                    atotal += Convert.ToDecimal(row["total5"]);
                    row["atotal5"] = row["total5"];
                    ntotal += Convert.ToDecimal(row["ntotal5"]);
                    row["natotal5"] = row["ntotal5"];
                }
                if (table.Columns.Contains("total6"))
                {
                    atotal += Convert.ToDecimal(row["total6"]);
                    row["atotal6"] = row["total6"];
                    ntotal += Convert.ToDecimal(row["ntotal6"]);
                    row["natotal6"] = row["ntotal6"];
                }
                // Example: total1 = 100 and total2 = 50 with no total3 to total6 columns gives
                // sumtotal = 150, while atotal3 to atotal6 stay null.
                row["sumtotal"] = atotal;
                row["nsumtotal"] = ntotal;
            }
            
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // yszktotal, qxnyszktotal and their n-prefixed pairs are summed straight from
            // procedure columns; the other entries are the columns computed in DoQuery.
            items.Add("yszktotal");
            items.Add("qxnyszktotal");
            items.Add("atotal1");
            items.Add("atotal2");
            items.Add("atotal3");
            items.Add("atotal4");
            items.Add("atotal5");
            items.Add("atotal6");
            items.Add("sumtotal");
            items.Add("nyszktotal");
            items.Add("nqxnyszktotal");
            items.Add("natotal1");
            items.Add("natotal2");
            items.Add("natotal3");
            items.Add("natotal4");
            items.Add("natotal5");
            items.Add("natotal6");
            items.Add("nsumtotal");
        }
    }
}
