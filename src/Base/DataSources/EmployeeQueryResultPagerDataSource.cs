/*
 * Feeds a pager with employee results of the base search: the constructor fixes the search keys on
 * the caller's parameter object, and DoQuery runs BaseUtils.SearchBase with it and formats the
 * table through EmployeePageHelper.FormatListData.
 */
using System;
using System.Data;

using Carpa.Web.Script;

using Carpa.XiWa.Script;

using Carpa.XiWa.Script.Web;

namespace CarpaServer.Base
{
    /// <summary>
    /// 人事资料页面数据
    /// </summary>
    [System.Serializable]
    public class EmployeeQueryResultPagerDataSource : XWDbPagerDataSource
    {

        public EmployeeQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["mode"] = BaseTypeOfSearch.Etype;
            // The keys set here differ from the area data source only in mode and this parid
            // value.
            queryParams["parid"] = "00001";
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
            return EmployeePageHelper.FormatListData(BaseUtils.SearchBase(queryParams));
        }
    }
}
