/*
 * Pages the goods sale-type analysis rows returned by Web_GoodsSaletypeAnalysis_List. First it
 * puts the current user's ID and a fixed isshowzero value into the request parameters, then it
 * declares nine columns for summary totals.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Sale
{
    /// <summary>
    /// 货品类型分析查询显示章节处理器
    /// </summary>
    [Serializable]
    public class GoodsSaletypeAnalysisDisplay_ListDataSource : XWDbPagerDataSource
    {
        public GoodsSaletypeAnalysisDisplay_ListDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The key is spelled opratorid, and this overwrites any caller value under that name.
            queryParams["opratorid"] = CarpaServer.UserInfo.UserID;
            // Always set to 1, whatever the page sent.
            queryParams["isshowzero"] = 1;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GoodsSaletypeAnalysis_List", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("xsl");
            items.Add("jshj");
            items.Add("pfl");
            items.Add("pfj");
            items.Add("lsl");
            items.Add("lsj");
            items.Add("wtdxl");
            items.Add("wtdxj");
            items.Add("zsl");
        }

    }

}
