/*
 * Runs the stored procedure Web_QueryBillMulLanvatoDetails using filters read from the page
 * parameters given at construction, and returns its result as a DataTable. GetBrandTable turns the
 * "brandinfo" array into a DataTable that DoQuery passes as one parameter.
 */
using System;
using System.Data;
using Carpa.Web.Script;
namespace CarpaServer.Common
{
    [Serializable]
    public class BillMultBrandListDataSource
    {
        private IHashObject queryParams = new HashObject();
        public BillMultBrandListDataSource(IHashObject pageParams)
        {
            // Keeps the caller's object itself rather than the field's default instance.
            queryParams = pageParams;
        }
        public DataTable DoQuery()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Absent keys fall back to an empty string or 0, so every parameter is always
                // supplied.
                dbHelper.AddParameter("stypeid", queryParams.GetValue<string>("stypeid", ""));
                dbHelper.AddParameter("btypeid", queryParams.GetValue<string>("btypeid", ""));
                dbHelper.AddParameter("lanvatostr", queryParams.GetValue<string>("lanvatostr", ""));
                dbHelper.AddParameter("cid", queryParams.GetValue<int>("cid", 0));
                // The operator comes from the current user, not from the page parameters.
                dbHelper.AddParameter("operatorid", UserInfo.UserID);
                // If "brandinfo" is absent or not an object[], the cast gives null and
                // GetBrandTable returns an empty table.
                dbHelper.AddParameter("mulbrand", GetBrandTable(queryParams["brandinfo"] as object[]));
                dbHelper.AddParameter("isini", queryParams.GetValue<int>("isini", 0));
                return dbHelper.ExecuteProcedure("Web_QueryBillMulLanvatoDetails");
            }
        }
        public DataTable GetBrandTable(object[] list)
        {
            // These column names and their order fix the row shape the procedure receives.
            DataTable dt = new DataTable();
            dt.Columns.Add("LanvatoTypeID", typeof(System.String));
            dt.Columns.Add("NTaxTotal", typeof(System.Decimal));
            dt.Columns.Add("NPreferenceMoney", typeof(System.Decimal));
            dt.Columns.Add("NTotalinMoney", typeof(System.Decimal));
            dt.Columns.Add("NYSTotalinMoney", typeof(System.Decimal));
            dt.Columns.Add("NTheOrderARTotal", typeof(System.Decimal));
            if (list != null)
            {
                // Each element is cast to HashObject, so any other element type throws
                // InvalidCastException.
                foreach (HashObject o in list)
                {
                    DataRow dr = dt.NewRow();
                    // The ID is copied as stored, while each amount defaults to 0 when its key is
                    // missing.
                    dr["LanvatoTypeID"] = o["lanvatotypeid"];
                    dr["NTaxTotal"] = o.GetValue<decimal>("ntaxtotal", 0);
                    dr["NPreferenceMoney"] = o.GetValue<decimal>("npreferencemoney", 0);
                    dr["NTotalinMoney"] = o.GetValue<decimal>("ntotalinmoney", 0);
                    dr["NYSTotalinMoney"] = o.GetValue<decimal>("nystotalinmoney", 0);
                    dr["NTheOrderARTotal"] = o.GetValue<decimal>("ntheorderartotal", 0);
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }
    }
}
