/*
 * Builds a single-page product search over the stored procedure QP_Web_SearchBase. The constructor
 * fills fixed search parameters into the caller's own parameter object. The query copies entrycode
 * into barcode again just before running the procedure.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
namespace CarpaServer.QP.Base
{
    [Serializable]
    public class PtypeQueryResultPagerDataSource : XWDbPagerDataSource
    {
        public PtypeQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            // The passed object itself is kept, so every key written below also appears in the
            // caller's parameter set.
            queryParams = qeryParams;

            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["mode"] = BaseTypeOfSearch.Ptype;
            queryParams["parid"] = "00000";
            queryParams["FiltVal"] = "";
            queryParams["barcode"] = queryParams["entrycode"];
            queryParams["ktypeid"] = "00000";
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            // Page 1 with a page size and page count of 9999999 asks the procedure for the whole
            // result in one page.
            queryParams["pageno"] = 1;
            queryParams["pagecount"] = 9999999;
            queryParams["pagesize"] = 9999999;

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This repeats the constructor's copy, so an entrycode changed after construction is
            // still used as the barcode.
            queryParams["barcode"] = queryParams["entrycode"];//条码查询
            return AppUtilsFunction.ExecuteProcedure("QP_Web_SearchBase",queryParams);
        }
    }
}
