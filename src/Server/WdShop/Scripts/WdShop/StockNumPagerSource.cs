/*
 * Builds a stock count comparison page: each query clears the quantity table, reinitializes the
 * WD-side inventory, then returns the rows produced by the Web_StockNumSyncInfo procedure. The
 * constructor blanks the user code, full name and stock name filters, overwriting whatever the
 * caller passed.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
namespace CarpaServer.WdShop
{
    [Serializable]
    public class StockNumPagerSource : XWDbPagerDataSource
    {
        public StockNumPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["edUsercode"] = "";
            queryParams["edfullname"] = "";
            queryParams["stockname"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            IHashObject stock = new HashObject();
            // When no stock name is given, stock stays an empty HashObject, and that is what the
            // inventory initialization receives.
            if (!string.IsNullOrEmpty(queryParams.GetValue<string>("stockname", "")))
            {
                dbHelper.AddParameter("@stockname", queryParams.GetValue<string>("stockname", ""));
                stock = dbHelper.SelectFirstRow("SELECT TOP 1 Kid FROM ptype,stock WHERE dbo.Stock.FullName = @stockname"); 
            }

            // This runs on every page query, ahead of the inventory initialization and the
            // procedure call.
            dbHelper.ExecuteNonQuerySQL("TRUNCATE TABLE WDGOODSSTOCKS_QTY"); //清空WDGOODSSTOCKS_QTY表
            new StockNumSyncService().wdInventoryIni(stock);//初始化WD侧库存

            DataTable dtRushBuy = null;
            dbHelper.AddParameter("@edusercode", queryParams.GetValue<string>("edUsercode",""));
            dbHelper.AddParameter("@edfullname", queryParams.GetValue<string>("edfullname", ""));
            dbHelper.AddParameter("@stockname", queryParams.GetValue<string>("stockname", ""));
            // showNumnotmatch defaults to true when the caller does not supply it.
            dbHelper.AddParameter("@IsDif", queryParams.GetValue<bool>("showNumnotmatch",true));
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dtRushBuy = dbHelper.ExecuteProcedure("Web_StockNumSyncInfo");
            return dtRushBuy;
        }
    }

}
