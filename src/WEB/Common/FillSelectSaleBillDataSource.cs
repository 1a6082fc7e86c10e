/*
 * Supplies a pager data source of sale bill lines for a selection list. The constructor stores
 * eleven filter values in queryParams. DoQuery later passes them, with the current user ID, to the
 * Web_SearchSaleBillData procedure. Rows whose serial column holds several serial numbers are
 * split into one row per serial with quantity 1. When a serial filter is set, only split rows
 * containing it are kept, and the result is sorted by bill date and then bill code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class FillSelectSaleBillDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Values are stored under the keys DoQuery reads, and some keys differ from the argument
        /// names, such as stypeiddata for strStypeID.
        /// </summary>
        public FillSelectSaleBillDataSource(string strStartDate, string strEndDate, string strStypeID, string strDTypeID, string strETypeID, string cid, string strBillCode,
            string strDealBtypeID, string strBtypeID, string strPtypeUsercode, string strSerialCode)
            : base(UserInfo.ConnectionString)
        {
            queryParams["strStartDate"] = strStartDate;
            queryParams["strEndDate"] = strEndDate;
            queryParams["stypeiddata"] = strStypeID;
            queryParams["dtypeid"] = strDTypeID;
            queryParams["etypeid"] = strETypeID;
            queryParams["cid"] = cid;
            queryParams["billcode"] = strBillCode;
            queryParams["dealbtypeid"] = strDealBtypeID;
            queryParams["btypeid"] = strBtypeID;
            queryParams["ptypeusercode"] = strPtypeUsercode;
            queryParams["serialcode"] = strSerialCode;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Without a start date no query runs, and the pager receives an empty table with no
            // columns.
            if (queryParams["strStartDate"] == null)
                return new DataTable();

            // The arguments are positional, so their order must match the procedure's parameter
            // list; the user ID always goes last.
            DataTable dt = dbHelper.ExecuteProcedure("Web_SearchSaleBillData",
                queryParams["strStartDate"], queryParams["strEndDate"],
                queryParams["stypeiddata"],
                queryParams["dtypeid"], queryParams["etypeid"],
                queryParams["cid"], queryParams["billcode"],
                queryParams["dealbtypeid"], queryParams["btypeid"],
                queryParams["ptypeusercode"], queryParams["serialcode"], UserInfo.UserID);

            int i = 0;
            while (i < dt.Rows.Count)
            {
                if (dt.Rows[i]["serial"] != null)
                {
                    // Splitting drops empty pieces, so a value such as AяBя gives two serials and
                    // an empty value gives none.
                    string[] serialc = dt.Rows[i]["serial"].ToString().Split(new char[] { 'я' }, StringSplitOptions.RemoveEmptyEntries);

                    if (serialc.Length > 1)
                    {
                        for (int j = 0; j < serialc.Length; j++)
                        {
                            // With a serial filter, only pieces containing it as a substring
                            // become rows; for filter B and serial AяBяC, a single row with serial
                            // B results.
                            if (queryParams.GetValue<string>("serialcode") != null && queryParams.GetValue<string>("serialcode") != "")
                            {
                                int indexcode = serialc[j].IndexOf(queryParams.GetValue<string>("serialcode"));
                                if (indexcode != -1)
                                {
                                    // dr ends up pointing at the original row, so each pass
                                    // overwrites that row's serial and qty, and ImportRow appends
                                    // a copy of it at the end of the table.
                                    DataRow dr = dt.NewRow();
                                    dr = dt.Rows[i];
                                    dr["serial"] = serialc[j];
                                    dr["qty"] = 1;
                                    dt.ImportRow(dr);
                                }
                            }
                            else
                            {
                                DataRow dr = dt.NewRow();
                                dr = dt.Rows[i];
                                dr["serial"] = serialc[j];
                                dr["qty"] = 1;
                                dt.ImportRow(dr);
                            }
                        }

                        // The multi-serial row is removed and the scan restarts from the top; the
                        // appended rows hold one serial each, so the restart simply steps past
                        // them.
                        dt.Rows.RemoveAt(i);
                        i = 0;
                    }
                    else
                    {
                        // A single piece replaces the stored value without its separator, while
                        // zero pieces leave the value unchanged.
                        if (serialc.Length <= 1 && serialc.Length > 0)
                            dt.Rows[i]["serial"] = serialc[0];
                        i++;
                    }
                }
            }

            // Split rows sit at the end of the table, so sorting by date descending and then bill
            // code ascending puts them back in bill order in the returned copy.
            dt.DefaultView.Sort = "billdate DESC ,billcode ";
            DataTable dtsale = dt.DefaultView.ToTable();
            return dtsale;
        }
    }
}
