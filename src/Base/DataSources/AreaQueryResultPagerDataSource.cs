/*
 * Feeds a pager with results of an area-type base search: the constructor binds the caller's
 * parameter object and fixes its search keys, and DoQuery passes that object to
 * BaseUtils.SearchBase and returns the table as is.
 */
using System;
using System.Data;

using Carpa.Web.Script;

using Carpa.XiWa.Script;

using Carpa.XiWa.Script.Web;

namespace CarpaServer.Base
{
    /// <summary>
    /// 领用区域数据
    /// </summary>
    [System.Serializable]
    public class AreaQueryResultPagerDataSource : XWDbPagerDataSource
    {

        public AreaQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's object is used directly, so the fixed values below overwrite whatever
            // it held under these keys.
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["mode"] = BaseTypeOfSearch.AreaType;
            queryParams["parid"] = "00000";
            queryParams["FiltVal"] = "";
            queryParams["barcode"] = "";
            queryParams["ktypeid"] = "00000";
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["pagesize"] = 999999;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return BaseUtils.SearchBase(queryParams);
        }
    }
}
