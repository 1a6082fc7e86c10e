/*
 * Builds the aging list of receivables up to an end date. The constructor maps request fields to
 * the procedure's parameter names and fills defaults, and DoQuery gets rows from a switched
 * executor or from the procedure Web_AccountTimeListQuery. DoQuery then adds fourteen decimal
 * columns and fills, for each row, copies of the bucket totals total1–total6 and ntotal1–ntotal6
 * that the result carries, plus their sums in sumtotal and nsumtotal. AddSummaryItems lists those
 * added columns, with yszktotal and qxnyszktotal from the result, for the pager to total.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Data;
using Carpa.Utility;
using CarpaServer.Help;

namespace CarpaServer.Account
{
    [Serializable]
    public class AccountTimeListDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public AccountTimeListDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["chrInputType"] = queryParams["ntype"];
            queryParams["chvUserCode"] = "";
            queryParams["chvFullName"] = "";
            queryParams["chvOrderBy"] = "";
            queryParams["chvEndDate"] = queryParams["enddate"];
            queryParams["chvOperatorID"] = UserInfo.UserID;
            // An empty btypeid becomes 00000; this runs before chvBTypeId copies it, so both keys
            // hold the same value.
            queryParams["btypeid"] = queryParams["btypeid"].ToString() == "" ? "00000" : queryParams["btypeid"].ToString();
            queryParams["chvBTypeId"] = queryParams["btypeid"];
            // Called before the chvETypeId copy, so the copy reads etypeid as it stands after this
            // call.
            AppUtils.setDefaultValue(queryParams, "etypeid", "");
            queryParams["chvETypeId"] = queryParams["etypeid"];

        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            bool normal = false;
            System.Data.DataTable dt = null;

            try
            {
                // Only C04004 is checked. An exception from Switch or Exec, or a null result,
                // falls back to AppUtilsFunction.ExecuteProcedure rather than to the pager's
                // dbHelper.
                if (ReportSwitchHelper.Switch("C04004"))
                    dt = ReportSwitchHelper.Exec("C04004", "Web_AccountTimeListQuery", queryParams, true);
                else normal = true;
            }
            catch { normal = true; }

            if (normal || dt == null)
                dt = AppUtilsFunction.ExecuteProcedure("Web_AccountTimeListQuery", queryParams);
            decimal sumtotal = 0;
            decimal nsumtotal = 0;

            //添加本位币和外币
            dt.Columns.Add("sumtotal", typeof(decimal));
            // All six atotal and natotal columns are added whatever the result holds, so a bucket
            // missing from the result leaves its copy as DBNull in every row, while sumtotal still
            // gets a value.
            dt.Columns.Add("atotal1", typeof(decimal));
            dt.Columns.Add("atotal2", typeof(decimal));
            dt.Columns.Add("atotal3", typeof(decimal));
            dt.Columns.Add("atotal4", typeof(decimal));
            dt.Columns.Add("atotal5", typeof(decimal));
            dt.Columns.Add("atotal6", typeof(decimal));
            dt.Columns.Add("nsumtotal", typeof(decimal));
            dt.Columns.Add("natotal1", typeof(decimal));
            dt.Columns.Add("natotal2", typeof(decimal));
            dt.Columns.Add("natotal3", typeof(decimal));
            dt.Columns.Add("natotal4", typeof(decimal));
            dt.Columns.Add("natotal5", typeof(decimal));
            dt.Columns.Add("natotal6", typeof(decimal));

            // Both sums are reset for each row. For example, total1=100, total2=50 and no
            // total3–total6 columns give sumtotal 150, atotal1 100, atotal2 50 and atotal3–atotal6
            // DBNull.
            foreach (System.Data.DataRow row in dt.Rows)
            {
                sumtotal = 0;
                nsumtotal = 0;
                // Only totalN is checked for presence, but ntotalN is read in the same block, so
                // the result must carry each pair together and both cells must convert to decimal.
                if (dt.Columns.Contains("total1"))
                {
                    sumtotal += Convert.ToDecimal(row["total1"]);
                    row["atotal1"] = row["total1"];
                    nsumtotal += Convert.ToDecimal(row["ntotal1"]);
                    row["natotal1"] = row["ntotal1"];
                }
                if (dt.Columns.Contains("total2"))
                {
                    sumtotal += Convert.ToDecimal(row["total2"]);
                    row["atotal2"] = row["total2"];
                    nsumtotal += Convert.ToDecimal(row["ntotal2"]);
                    row["natotal2"] = row["ntotal2"];
                }
                if (dt.Columns.Contains("total3"))
                {
                    sumtotal += Convert.ToDecimal(row["total3"]);
                    row["atotal3"] = row["total3"];
                    nsumtotal += Convert.ToDecimal(row["ntotal3"]);
                    row["natotal3"] = row["ntotal3"];
                }
                if (dt.Columns.Contains("total4"))
                {
                    sumtotal += Convert.ToDecimal(row["total4"]);
                    row["atotal4"] = row["total4"];
                    nsumtotal += Convert.ToDecimal(row["ntotal4"]);
                    row["natotal4"] = row["ntotal4"];
                }
                if (dt.Columns.Contains("total5"))
                {
                    sumtotal += Convert.ToDecimal(row["total5"]);
                    row["atotal5"] = row["total5"];
                    nsumtotal += Convert.ToDecimal(row["ntotal5"]);
                    row["natotal5"] = row["ntotal5"];
                }
                if (dt.Columns.Contains("total6"))
                {
                    sumtotal += Convert.ToDecimal(row["total6"]);
                    row["atotal6"] = row["total6"];
                    nsumtotal += Convert.ToDecimal(row["ntotal6"]);
                    row["natotal6"] = row["ntotal6"];
                }
                row["sumtotal"] = sumtotal;
                row["nsumtotal"] = nsumtotal;
            }
            return dt;
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            // yszktotal and qxnyszktotal come straight from the result, and the rest are the
            // columns added in DoQuery; the n-prefixed set here is always listed, with no currency
            // check.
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
