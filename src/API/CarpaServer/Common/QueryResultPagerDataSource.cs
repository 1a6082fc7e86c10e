/*
 * Builds a stock search data source that forces fixed default query parameters: the current user,
 * Ktype mode, "00000" as parid and ktypeid, and empty filter and date values. Each query passes
 * that parameter set to BaseUtils.SearchBase instead of querying through the supplied database
 * helper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base {
    /// <summary>
    /// MagEType 用户ID
    /// parid 父节点ID
    /// FiltVal 检索内容
    /// barcode 条码
    /// startdate 起始日期
    /// enddate 结束日期
    /// </summary>
    [Serializable]
    public class StockQueryResultPagerDataSource : XWDbPagerDataSource {
        public StockQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString) {
            // The caller's object is kept by reference, so the assignments below overwrite any
            // values it held under these keys.
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;
            queryParams["mode"] = BaseTypeOfSearch.Ktype;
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

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper) {
            return BaseUtils.SearchBase(queryParams);
        }
    }
}
