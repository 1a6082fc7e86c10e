/*
 * Pager data source for a base-record search: the constructor overwrites the caller's parameters
 * with the user ID, the search mode from BaseTypeOfSearch.Stype and fixed defaults, and DoQuery
 * passes them to BaseUtils.SearchBase.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class typeQueryResultBaseSource : XWDbPagerDataSource
    {
        public typeQueryResultBaseSource(IHashObject qeryParams ) : base(UserInfo.ConnectionString)
        {
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["mode"] = BaseTypeOfSearch.Stype;
            queryParams["parid"] = "00000";
            queryParams["FiltVal"] = "";
            queryParams["barcode"] = "";
            queryParams["ktypeid"] = "00000";
            queryParams["startdate"] = "";
            queryParams["enddate"] ="";
            // Page number, count and size are all forced to 999999, replacing any paging values
            // the caller supplied.
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["pagesize"] =999999;            
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return BaseUtils.SearchBase(queryParams);
        }
    }
}
