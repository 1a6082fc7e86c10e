/*
 * Acts as a pager data source for a Stype base search: the constructor fills the caller's
 * parameter set, and the query step hands that set to BaseUtils.SearchBase.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class StypelineBaseSource : XWDbPagerDataSource
    {
        public StypelineBaseSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's object is kept by reference, so the writes below change it too; every
            // key except parid, usercode and fullname is overwritten.
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["mode"] = BaseTypeOfSearch.Stype;
            queryParams.CheckSetValue("parid", "00000");
            queryParams["FiltVal"] = "";
            queryParams["barcode"] = "";
            queryParams["ktypeid"] = "00000";
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["pagesize"] = 999999;
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The dbHelper argument is not used.
            return BaseUtils.SearchBase(queryParams);
        }
    }
}
