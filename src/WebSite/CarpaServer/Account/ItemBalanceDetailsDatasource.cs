/*
 * Fetches detail rows for the balance query under the current user. DoQuery sends the page
 * parameters to the stored procedure Web_ItemBalanceDetailsQuery. Unlike ItemBalanceDatasource, it
 * sends no level or item type parameters, and it adds a from value.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using System.Data.SqlClient;

namespace CarpaServer.Account
{
    /// <summary>
    /// 科目余额表查询明细分页数据源类
    /// </summary>
    [Serializable]
    public class ItemBalanceDetailsDatasource : XWDbPagerDataSource
    {
        /// <summary>
        /// 構造科目余额表明细數據源類
        /// </summary>
        /// <param name="pageParams">页面參數</param>
        public ItemBalanceDetailsDatasource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        /// <summary>
        /// 執行查詢
        /// </summary>
        /// <param name="dbHelper">數據庫訪問對象</param>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //訪問數據库的參數
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@itemIds", queryParams["itemids"]);
            dbHelper.AddParameter("@cid", queryParams["cid"]);
            dbHelper.AddParameter("@startDate", queryParams["startdate"]);
            dbHelper.AddParameter("@endDate", queryParams["enddate"]);
            dbHelper.AddParameter("@noshowZero", (queryParams.GetValue<bool>("noshowzero") ? 1 : 0));
            // When the page parameters have no "from" key, 0 is sent in its place.
            dbHelper.AddParameter("@from", (queryParams.ContainsKey("from")?queryParams["from"]:0));

            // 執行訪問數據库獲取数据
            DataTable oldDt = dbHelper.ExecuteProcedure("Web_ItemBalanceDetailsQuery");

            // The table is returned as the procedure gave it, with no row filtering and no name
            // indenting.
            return oldDt;
        }
    }
}
