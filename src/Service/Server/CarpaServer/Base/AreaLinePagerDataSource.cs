/*
 * Runs an area-type base-record search through BaseUtils.SearchBase, feeding it the caller's
 * parameter hash after the constructor has filled in the search keys. The constructor writes into
 * the same IHashObject the caller passed, so the caller sees these changes. The query uses only
 * that hash. It does not use the supplied DbHelper.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class AreaLinePagerDataSource : XWDbPagerDataSource
    {
        public AreaLinePagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = qeryParams;
            this.queryParams["MagEType"] = UserInfo.UserID;
            // Forcing the mode makes this source always search areas, whatever mode the caller
            // set.
            this.queryParams["mode"] = BaseTypeOfSearch.AreaType;
            // Unlike the plain assignments around it, parid, usercode and fullname go through
            // CheckSetValue rather than being overwritten.
            this.queryParams.CheckSetValue("parid", "00000");
            this.queryParams["FiltVal"] = "";
            this.queryParams["barcode"] = "";
            this.queryParams["ktypeid"] = "00000";
            this.queryParams["startdate"] = "";
            this.queryParams["enddate"] = "";
            this.queryParams["pageno"] = 999999;
            this.queryParams["pagecount"] = 999999;
            this.queryParams["pagesize"] = 999999;
            this.queryParams.CheckSetValue("usercode", "");
            this.queryParams.CheckSetValue("fullname","");            
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return BaseUtils.SearchBase(queryParams);
        }
    }
}
