/*
 * Searches base product records through the Web_SearchBase procedure. It passes the entered code
 * as the barcode, fixes the parent id and stock id at 00000, and sends empty dates. The page
 * number, page count and page size are each set to 999999.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data.SqlClient;
using System.Data;


namespace CarpaServer.Test.DIYsys
{
    [Serializable]
    public class PtypeQueryResultPagerDataSource : XWDbPagerDataSource
    {
        public PtypeQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["parid"] = "00000";
            queryParams["FiltVal"] = "";
            queryParams["barcode"] = queryParams["entrycode"];
            queryParams["ktypeid"] = "00000";
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["pagesize"] = 999999; 


        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // Copying the barcode again here picks up any entrycode that changed after the
            // constructor ran.
            queryParams["barcode"] = queryParams["entrycode"];
            // parentname reads the key literally named "this.queryParams" and defaults to an empty
            // string.
            queryParams["parentname"] = queryParams.GetValue<string>("this.queryParams", "");
            return AppUtilsFunction.ExecuteProcedure("Web_SearchBase", queryParams);
        }

        
    }
}
