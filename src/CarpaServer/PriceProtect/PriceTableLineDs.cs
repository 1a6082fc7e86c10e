/*
 * Serves a pageable list of price-table lines. The constructor keeps the caller's page parameters.
 * DoQuery, run by the XWDbPagerDataSource base, copies those parameters into the names the
 * Web_QueryPriceTableLine procedure reads, filling in defaults for missing ones, and then runs the
 * procedure. GetOrderByString turns two numeric sort codes into a DataView sort expression, so
 * rows are ordered in memory after the procedure returns.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;

namespace CarpaServer.PriceProtect
{
    using Carpa.XiWa.Script;

    [Serializable]
    public class PriceTableLineDs : XWDbPagerDataSource
    {
        /// <summary>
        /// Stores the passed hash by reference as queryParams, so the keys DoQuery writes later
        /// also appear in the caller's object.
        /// </summary>
        public PriceTableLineDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // The operator always comes from the session user and overwrites any OperatorID the
            // request carried.
            queryParams["OperatorID"] = UserInfo.UserID;
            // Each line reads a lowercase request key and stores it under the name the procedure
            // expects; most text filters default to empty strings.
            queryParams["UserCode"] = queryParams.GetValue<string>("usercode", "");
            queryParams["FullName"] = queryParams.GetValue<string>("fullname", "");
            queryParams["CID"] = queryParams.GetValue<string>("cid", "");
            queryParams["Stypeid"] = queryParams.GetValue<string>("stypeid", "");
            // These four state flags default to the string "True", not to a bool.
            queryParams["Vailding"] = queryParams.GetValue<string>("vailding", "True");
            queryParams["vailded"] = queryParams.GetValue<string>("vailded", "True");
            queryParams["deleted"] = queryParams.GetValue<string>("deleted", "True");
            queryParams["Tvailding"] = queryParams.GetValue<string>("tvailding", "True");
            queryParams["Ptypeid"] = queryParams.GetValue<string>("ptypeid", "");
            queryParams["PriceStype"] = queryParams.GetValue<int>("pricestype", 6);
            // Missing dates become null rather than an empty string.
            queryParams["StartDate"] = queryParams.GetValue<string>("startdate", null);
            queryParams["EndDate"] = queryParams.GetValue<string>("enddate", null);
            queryParams["Checke"] = queryParams.GetValue<string>("checke","");
            queryParams["CheckeR"] = queryParams.GetValue<string>("checker","");
            queryParams["DeletedR"] = queryParams.GetValue<string>("deletedr", "");
            // The sort codes also go to the procedure, and GetOrderByString reads the lowercase
            // keys again with the same defaults, 0 and 2.
            queryParams["Sort1"] = queryParams.GetValue<int>("sort1",0);
            queryParams["Sort2"] = queryParams.GetValue<int>("sort2", 2);
            queryParams["OperType"] = queryParams.GetValue<int>("opertype",0);
            // Runs through AppUtilsFunction with the whole hash, so the supplied dbHelper receives
            // no parameters here.
            System.Data.DataTable tmp = AppUtilsFunction.ExecuteProcedure("Web_QueryPriceTableLine", queryParams);
            tmp.DefaultView.Sort = GetOrderByString();
            // ToTable copies the rows in view order, so the returned table keeps the sort.
            return tmp.DefaultView.ToTable();
        }

        /// <summary>
        /// Maps each code from 0 to 18 to one result column and joins the two with a comma. For
        /// example, the defaults sort1=0 and sort2=2 give "UserCode,FullName", and 7 and 9 give
        /// "price,discountprice", both ascending.
        /// </summary>
        private string GetOrderByString() {
            string res = string.Empty;
            int sort1 = queryParams.GetValue<int>("sort1", 0);
            int sort2 = queryParams.GetValue<int>("sort2", 2);
            if (sort1 == 0) res = "UserCode";
            else if (sort1 == 1) res = "SortID";
            else if (sort1 == 2) res = "FullName";
            else if (sort1 == 3) res = "CFullName";
            else if (sort1 == 4) res = "state";
            else if (sort1 == 5) res = "pusercode";
            else if (sort1 == 6) res = "pfullname";
            else if (sort1 == 7) res = "price";
            else if (sort1 == 8) res = "discount";
            else if (sort1 == 9) res = "discountprice";
            else if (sort1 == 10) res = "comment";
            else if (sort1 == 11) res = "Checke";
            else if (sort1 == 12) res = "createdate";
            else if (sort1 == 13) res = "Checker";
            else if (sort1 == 14) res = "vailddate";
            else if (sort1 == 15) res = "DeletedR";
            else if (sort1 == 16) res = "deleteddate";
            else if (sort1 == 17) res = "tax";
            else if (sort1 == 18) res = "taxprice";
            // The comma is appended whatever sort1 was.
            res += ",";
            if (sort2 == 0) res += "UserCode";
            else if (sort2 == 1) res += "SortID";
            else if (sort2 == 2) res += "FullName";
            else if (sort2 == 3) res += "CFullName";
            else if (sort2 == 4) res += "state";
            else if (sort2 == 5) res += "pusercode";
            else if (sort2 == 6) res += "pfullname";
            else if (sort2 == 7) res += "price";
            else if (sort2 == 8) res += "discount";
            else if (sort2 == 9) res += "discountprice";
            else if (sort2 == 10) res += "comment";
            else if (sort2 == 11) res += "Checke";
            else if (sort2 == 12) res += "createdate";
            else if (sort2 == 13) res += "Checker";
            else if (sort2 == 14) res += "vailddate";
            else if (sort2 == 15) res += "DeletedR";
            else if (sort2 == 16) res += "deleteddate";
            else if (sort2 == 17) res += "tax";
            else if (sort2 == 18) res += "taxprice";
            return res;
        }
    }
}
