/*
 * Serves a paged purchase-detail report from a stored procedure. The constructor copies the
 * caller's page parameters into the chv-prefixed keys the procedure reads. DoQuery adds a few more
 * keys, runs Web_StatTypeBuyDetailQuery1, and then reshapes every returned row with FormatData.
 * AddSummaryItems names the columns the pager base class totals, so those columns must exist once
 * FormatData has run.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Framework;
using Carpa.Data;

namespace CarpaServer.Stat
{
    [Serializable]
    public class BuyDetailPagerSource : XWDbPagerDataSource
    {
        public BuyDetailPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
            // The sort field defaults to ByDate_d only when the caller gave none, and the value is
            // then passed on as chvOrderBy.
            queryParams.CheckSetValue("sortfield", "ByDate_d");
            queryParams["chvStartDate"] = queryParams["startdate"];
            queryParams["chvEndDate"] = queryParams["enddate"];
            queryParams["chvPTypeId"] = queryParams["ptypeid"];
            queryParams["chvBTypeID"] = queryParams["btypeid"];
            queryParams["chvETypeID"] = queryParams["etypeid"];
            queryParams["chvKTypeId"] = queryParams["ktypeid"];
            queryParams["chvOrderBy"] = queryParams["sortfield"];
            // The operator is always the current user, whatever the request sent.
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["chvComment"] = queryParams["comment"];
            queryParams["chvZY"] = queryParams["zy"];
            // The checkbox value is read as an int and falls back to 0 when absent.
            queryParams["chvPF"] = queryParams.GetValue<int>("chkPf",0);
            queryParams["chvDX"] = queryParams["chkDx"];
            queryParams["chvBilltype"] = queryParams["chvBilltype"];
            queryParams["chvDTypeId"] = queryParams["dtypeid"];

        }

        /// <summary>
        /// atotal and ptotal are not returned by the procedure; FormatData creates them, so they
        /// can be summed here.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("atotal");
            items.Add("ptotal");
            items.Add("taxge");
            items.Add("ptotal");
            items.Add("taxge");
			items.Add("nqty");
			items.Add("jlqty");
            items.Add("ntotal");
            items.Add("ntaxtotal");
            items.Add("ntaxge");
            items.Add("pretotal");
            items.Add("npretotal");
            items.Add("discountge");
            items.Add("ndiscountge");

          
        }
        /// <summary>
        /// Changes the table in place and returns the same instance.
        /// </summary>
        private DataTable FormatData(DataTable table)
        {
           //增加两个空白列
            table.Columns.Add("atotal", typeof(decimal));
            // Columns.Add throws if a column with this name already exists, so the procedure
            // result must not contain atotal or ptotal.
            table.Columns.Add("ptotal", typeof(decimal));
            //对于仓库调拨单 单据类型 150 专指调出单 151 为调入单             

            string Bilt;
            foreach (DataRow dr in table.Rows)
            {
                Bilt = Convert.ToString(dr["billtype"]);
                // For transfer bills, the row's total moves into atotal for 150 or ptotal for 151,
                // and the quantity, price, tax and discount cells are blanked.
                if (Bilt == "150" || Bilt == "151")
                {
                    dr["qty"] = DBNull.Value;
                    dr["price"] = DBNull.Value;
                    dr["taxge"] = DBNull.Value;
                    dr["taxtotal"] = DBNull.Value;
                    dr["discountge"] = DBNull.Value;
                    if (Bilt == "150")
                    {
                        dr["ptotal"] = DBNull.Value;
                        dr["atotal"] = Convert.ToDecimal(dr["total"]);
                    }
                    else
                    {
                        dr["atotal"] = DBNull.Value;
                        dr["ptotal"] = Convert.ToDecimal(dr["total"]);
                    }
                    // Clearing total keeps transfer amounts out of the purchase total column.
                    dr["total"] = DBNull.Value;
                }
                else
                {
                    dr["atotal"] = DBNull.Value;
                    dr["ptotal"] = DBNull.Value;
           
                    // Null amounts become 0 so the Convert.ToDecimal subtractions below get
                    // numbers; for example taxtotal 117 and total 100 give taxge 17.
                    if (dr.IsNull("taxtotal")) dr["taxtotal"] = 0;
                    if (dr.IsNull("ntaxtotal")) dr["ntaxtotal"] = 0;
                    if (dr.IsNull("pretotal")) dr["pretotal"] = 0;
                    if (dr.IsNull("npretotal")) dr["npretotal"] = 0;
                    if (dr.IsNull("total")) dr["total"] = 0;
                    if (dr.IsNull("ntotal")) dr["ntotal"] = 0;
                    dr["taxge"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["taxtotal"])-Convert.ToDecimal(dr["total"]),2);
                    dr["ntaxge"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["ntaxtotal"]) - Convert.ToDecimal(dr["ntotal"]),2);
                    // The discount is the pre-discount total minus the final total, so pretotal
                    // 120 and total 100 give 20.
                    dr["discountge"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["pretotal"]) - Convert.ToDecimal(dr["total"]), 2);
                    dr["ndiscountge"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["npretotal"]) - Convert.ToDecimal(dr["ntotal"]), 2);
                }
            }
            return table;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The reporting flag is sent to the procedure as 1 or 0.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);

            queryParams["ptypeproperty"] = 0;
            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");
            var result = AppUtilsFunction.ExecuteProcedure("Web_StatTypeBuyDetailQuery1", queryParams);
            // FormatData must run before the result is returned, because the summary columns
            // atotal and ptotal only exist after it.
            FormatData(result);
            return result;
        }
    }
}
