/*
 * Runs a stock goods quantity procedure with the page's parameters plus the current user, then
 * adds a text column relating each row's stock unit to its base unit through the row's rate.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Data;
using Carpa.XiWa.Script;


namespace CarpaServer.Base
{
    /// <summary>  
    /// 商品库存查询
    /// </summary>
    [Serializable]
    public class StockGoodsNumberDataSource : XWDbPagerDataSource
    {
        public StockGoodsNumberDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's parameter object is kept as is, so DoQuery writes its extra keys into
            // that same object.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The operator always comes from the logged-in user, replacing any value the page
            // sent.
            queryParams["OperatorId"] = UserInfo.UserID;
            // A missing displayzero becomes 1; a sent value is kept.
            queryParams["displayzero"] = queryParams.GetValue<int>("displayzero", 1);
            DataTable dt = dbHelper.ExecuteProcedure("Web_QueryStockGoodsNumber", queryParams);
            //动态增加换算关系列
            dt.Columns.Add("unitrelation",typeof(string));
            if (dt != null)
            {
                //动态给换算关系列赋值
                foreach (DataRow row in dt.Rows)
                {
                    //例如：1箱=2包装
                    row["unitrelation"] = "1" + row["stockfullname"] + "="
                        + AppUtils.FormatNumberZeroQty(row["rate"],4) + row["basefullname"];
                }
            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Only these three quantity columns are summary items; the added unitrelation text
            // column is not.
            items.Add("qty");
            items.Add("nqty");
            items.Add("stockqty");
        }
    }
}
