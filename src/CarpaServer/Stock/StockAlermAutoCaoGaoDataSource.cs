/*
 * Serves a paged result for a stock alarm page, opened on the current user's connection string.
 * The constructor keeps the page parameters and then forces three entries in them. DoQuery passes
 * the query to a StockAlermAutoCaoGaoDataSourceHelper built on the DbHelper it is given.
 * AddSummaryItems registers the columns to be totalled.
 */
using System;
using System.Collections.Generic;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Model;
using System.Data;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockAlermAutoCaoGaoDataSource : XWDbPagerDataSource
    {
        public StockAlermAutoCaoGaoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The stored object is the caller's own, so the three writes below also change the
            // caller's parameters. They overwrite any usercode and fullname filters sent in.
            this.queryParams = pageParams;
            (this.queryParams as IDictionary<string, object>)["usercode"] = "";
            (this.queryParams as IDictionary<string, object>)["fullname"] = "";
            (this.queryParams as IDictionary<string, object>)["isLoginHit"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built on each call, so it keeps no state between pages.
            StockAlermAutoCaoGaoDataSourceHelper data = new StockAlermAutoCaoGaoDataSourceHelper(dbHelper);
            return data.DoQuery(this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Eighteen column names are registered here, from stock quantity and amount down to
            // sales quantity.
            items.Add("qty");//库存数量
            items.Add("total");//库存金额
            items.Add("upqty");//上限数量
            items.Add("ccqty");//采购草稿数量
            items.Add("cctotal");//采购草稿金额
            items.Add("downqty");//下限数量
            items.Add("syqty");//缺口数量
            items.Add("sytotal");//缺口金额
            items.Add("orderqty");//订货数量
            items.Add("syorderqty");//剩余订货数量
            items.Add("syordertotal");//剩余订货金额
            items.Add("zdqty");//在单数量
            items.Add("cczdqty");//采购在单数量
            items.Add("cczdtotal");//采购在单金额
            items.Add("syzdqty");//剩余在单数量
            items.Add("syzdtotal");//剩余在单金额
            items.Add("szdqty");//锁定数量
            items.Add("xzdqty");//销售数量
        }
    }
}
