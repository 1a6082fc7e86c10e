/*
 * Builds and formats a paged list of bills from the Web_QueryCompleteTotalBill procedure. The
 * constructor turns the page's cxfs choice and several SysData switches into a comma-separated
 * BillTypeId list, then fills in the other keys the query reads. DoQuery runs the procedure
 * through the C04005 report switch or directly, then adds ten display columns to each row. It
 * fills them with money amounts that are rounded and signed by bill type, or masked.
 * AddSummaryItems reads the showcostprice flag that DoQuery leaves behind, so its totals reflect
 * masking only when it runs after a query.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Help;

namespace CarpaServer.Account
{
    [Serializable]
    public class BillJsCxDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Set false by DoQuery when any row's amounts are masked, and read by AddSummaryItems; it
        /// starts true, so summaries before any query are unmasked.
        /// </summary>
        bool showcostprice = true;
        public BillJsCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Btype defaults to "%%" and is narrowed only when SysData.expensetoar is 1: to
            // "00001%" when cxfs is "0", otherwise to "00002%".
            queryParams["Btype"] = "%%";
            string ls_BillType;
            // Any cxfs value other than the string "0" selects the second bill type list.
            if (queryParams["cxfs"].ToString() == "0")
            {
                ls_BillType = "11,45,141,148,149,93,85,160,167,168,172,178,186,195,196,200,179,181,312,182,450,115,116,424,426";
                // For product V1 the list drops 148, 149, 167, 168 and 172; the switches below
                // append to whichever list was chosen, e.g. Assets 1 plus IsInvoice ends it with
                // ",424,426,213,405".
                if (AppUtils.productName == "V1")
                    ls_BillType = "11,45,141,93,85,160,178,186,195,196,200,179,181,312,182,450,115,116,424,426";
                if (SysData.Assets == 1)
                {
                    ls_BillType += ",213";

                }
                // expensetoar also adds bill type 36 to this list.
                if (SysData.expensetoar == 1)
                {
                    ls_BillType += ",36";
                    queryParams["Btype"] = "00001%";
                }
                if (SysData.IsInvoice)
                {
                    ls_BillType += ",405";
                }
                if (SysData.CombinAtionProduct)
                {
                    ls_BillType += ",12,46";
                }

                queryParams["BillTypeId"] = ls_BillType;
            }
            else
            {
                ls_BillType = "34,6,145,151,150,84,161,170,36,450,128,129,423";
                // The V1 variant of this list omits only 150.
                if (AppUtils.productName == "V1")
                    ls_BillType = "34,6,145,151,84,161,170,36,450,128,129,423";
                if (SysData.Assets == 1)
                {
                    ls_BillType += ",212";

                }
                if (SysData.expensetoar == 1)
                {

                    queryParams["Btype"] = "00002%";
                }
                if (SysData.IsInvoice)
                {
                    ls_BillType += ",404";
                }

                queryParams["BillTypeId"] = ls_BillType;
            }

            // These keys are set unconditionally, so page values under OperatorId, OrderField or
            // OrderType are replaced; rows come back ordered by billdate, then billcode.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["OrderField"] = "billdate asc,billcode";
            queryParams["OrderType"] = "asc";
            // The btypeid, cxfs and jsfs values are also passed under GBTypeId, radCx and radJs.
            queryParams["GBTypeId"] = queryParams["btypeid"];
            queryParams["radCx"] = queryParams["cxfs"];
            queryParams["radJs"] = queryParams["jsfs"];
            queryParams.CheckSetValue("etypeid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Decimal places for totals, used by every formatted amount below.
            int RountFsDigit = DigitConfig.GetRountDigit(DigitType.Total);
            bool usejjjs = false;
            DataTable dt = null;
            // The switch path runs when report switch C04005 is on. If the switch is off, either
            // call throws, or Exec returns null, the procedure is called directly instead, so
            // every failure there falls through to the direct call.
            try
            {
                if (Help.ReportSwitchHelper.Switch("C04005"))
                    dt = Help.ReportSwitchHelper.Exec("C04005", "Web_QueryCompleteTotalBill", queryParams, true);
                else
                    usejjjs = true;
            }
            catch
            {
                usejjjs = true;
            }
            if (usejjjs || dt == null)
                dt = AppUtilsFunction.ExecuteProcedure("Web_QueryCompleteTotalBill", queryParams);
            // DataColumnCollection.Add throws if the result already has a column with one of these
            // names; each amount gets a plain and an n-prefixed column, filled from the matching
            // source column pair.
            dt.Columns.Add("fs", typeof(string));
            dt.Columns.Add("nfs", typeof(string));
            dt.Columns.Add("yjs", typeof(string));
            dt.Columns.Add("nyjs", typeof(string));
            dt.Columns.Add("wjs", typeof(string));
            dt.Columns.Add("nwjs", typeof(string));
            dt.Columns.Add("yh", typeof(decimal));
            dt.Columns.Add("nyh", typeof(decimal));
            dt.Columns.Add("yhx", typeof(string));
            dt.Columns.Add("nyhx", typeof(string));
            // Reset for each query so a masked earlier result does not keep later summaries
            // masked.
            showcostprice=true;
            string is_cbk = "0";
            int li_billtype = 0;
            // Amounts of the cost price group below are shown only when LIMIT_CHECKCOSTPRICE is
            // true.
            if(Limit.LIMIT_CHECKCOSTPRICE)
                is_cbk="1";
            foreach (DataRow dr in dt.Rows)
            {
                // A null billtype makes Convert.ToInt32 throw, which stops the whole query.
                li_billtype = Convert.ToInt32(dr["billtype"]);
                // Types 34, 6, 145, 161, 157 and 404 follow the cost price rules; all other types
                // fall through to the sign rules below.
                if (AppUtils.ListContains("34,6,145,161,157,404", li_billtype.ToString()))
                {
                    if (is_cbk == "1")
                    {
                        // Within this group only type 6 is negated: TotalMoney 100 with 2 total
                        // digits gives fs formatted from -100.
                        if (li_billtype == 6)
                        {
                            dr["fs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["TotalMoney"]), RountFsDigit);
                            dr["nfs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["NTotalMoney"]), RountFsDigit);
                            dr["yjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["TotalJsMoney"]), RountFsDigit);
                            dr["nyjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["NTotalJsMoney"]), RountFsDigit);
                            dr["wjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["TotalWjsMoney"]), RountFsDigit);
                            dr["nwjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["NTotalWjsMoney"]), RountFsDigit);
                            dr["yh"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["preferencemoney"]), RountFsDigit);
                            dr["nyh"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["npreferencemoney"]), RountFsDigit);
                            dr["yhx"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["chargeofftotal"]), RountFsDigit);
                            dr["nyhx"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["nchargeofftotal"]), RountFsDigit);
                        }
                        else
                        {
                            dr["fs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["TotalMoney"]), RountFsDigit);
                            dr["nfs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["NTotalMoney"]), RountFsDigit);
                            dr["yjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["TotalJsMoney"]), RountFsDigit);
                            dr["nyjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["NTotalJsMoney"]), RountFsDigit);
                            dr["wjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["TotalWjsMoney"]), RountFsDigit);
                            dr["nwjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["NTotalWjsMoney"]), RountFsDigit);
                            dr["yh"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["preferencemoney"]), RountFsDigit);
                            dr["nyh"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["npreferencemoney"]), RountFsDigit);
                            dr["yhx"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["chargeofftotal"]), RountFsDigit);
                            dr["nyhx"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["nchargeofftotal"]), RountFsDigit);

                        }
                    }
                    else
                    {
                        // Without the permission, the six money columns read "****" and the flag
                        // turns off, but the discount and charge-off columns still show real
                        // values, negated for type 6.
                        showcostprice = false;
                        dr["fs"] = "****";
                        dr["nfs"] = "****";
                        dr["yjs"] = "****";
                        dr["nyjs"] = "****";
                        dr["wjs"] = "****";
                        dr["nwjs"] = "****";
                        if (li_billtype == 6)
                        {

                            dr["yh"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["preferencemoney"]), RountFsDigit);
                            dr["nyh"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["npreferencemoney"]), RountFsDigit);
                            dr["yhx"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["chargeofftotal"]), RountFsDigit);
                            dr["nyhx"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["nchargeofftotal"]), RountFsDigit);
                        }
                        else
                        {
                            dr["yh"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["preferencemoney"]), RountFsDigit);
                            dr["nyh"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["npreferencemoney"]), RountFsDigit);
                            dr["yhx"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["chargeofftotal"]), RountFsDigit);
                            dr["nyhx"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["nchargeofftotal"]), RountFsDigit);
                        }
                    }
                    // continue keeps the sign rules below from overwriting these rows.
                    continue;
                }
                // These types are shown with the opposite sign: billtype 45 with TotalMoney 250
                // gives fs formatted from -250, and the same holds for all ten columns.
                if (AppUtils.ListContains("45,149,148,115,129,150,151,46", li_billtype.ToString()))
                {
                    dr["fs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["TotalMoney"]), RountFsDigit);
                    dr["yjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["TotalJsMoney"]), RountFsDigit);
                    dr["wjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["TotalWjsMoney"]), RountFsDigit);
                    dr["yh"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["preferencemoney"]), RountFsDigit);

                    dr["nfs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["NTotalMoney"]), RountFsDigit);
                    dr["nyjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["NTotalJsMoney"]), RountFsDigit);
                    dr["nwjs"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["NTotalWjsMoney"]), RountFsDigit);
                    dr["nyh"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["npreferencemoney"]), RountFsDigit);
                    dr["yhx"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["chargeofftotal"]), RountFsDigit);
                    dr["nyhx"] = AppUtils.FormatNumberZero(-1 * Convert.ToDecimal(dr["nchargeofftotal"]), RountFsDigit);
                }
                else
                {
                    // All remaining types keep the stored sign.
                    dr["fs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["TotalMoney"]), RountFsDigit);
                    dr["yjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["TotalJsMoney"]), RountFsDigit);
                    dr["wjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["TotalWjsMoney"]), RountFsDigit);
                    dr["yh"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["preferencemoney"]), RountFsDigit);

                    dr["nfs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["NTotalMoney"]), RountFsDigit);
                    dr["nyjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["NTotalJsMoney"]), RountFsDigit);
                    dr["nwjs"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["NTotalWjsMoney"]), RountFsDigit);
                    dr["nyh"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["npreferencemoney"]), RountFsDigit);
                    dr["yhx"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["chargeofftotal"]), RountFsDigit);
                    dr["nyhx"] = AppUtils.FormatNumberZero(Convert.ToDecimal(dr["nchargeofftotal"]), RountFsDigit);

                }

            }

            return dt;
        }

        /// <summary>
        /// Totals follow the showcostprice value left by the most recent DoQuery.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            if (!showcostprice)
            {
                // Masked totals are added with "****" as a second argument. yhx and nyhx are
                // totalled normally, since their row values are never masked.
                items.Add("fs", "****");
                items.Add("yjs", "****");
                items.Add("wjs", "****");
                items.Add("yh", "****");
                items.Add("yhx");
                // The n-prefixed totals are added only when cid is nonzero or foreign currency is
                // off; e.g. with IsForeignCurrency on and cid absent (defaulting to 0), they are
                // left out.
                if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
                {
                    items.Add("nfs", "****");
                    items.Add("nyjs", "****");
                    items.Add("nwjs", "****");
                    items.Add("nyh", "****");
                    items.Add("nyhx");
                }
            }
            else
            {
                items.Add("fs");
                items.Add("yjs");
                items.Add("wjs");
                items.Add("yh");
                items.Add("yhx");
                if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
                {

                    items.Add("nfs");
                    items.Add("nyjs");
                    items.Add("nwjs");
                    items.Add("nyh");
                    items.Add("nyhx");
                }
            }
        }
    }
}
