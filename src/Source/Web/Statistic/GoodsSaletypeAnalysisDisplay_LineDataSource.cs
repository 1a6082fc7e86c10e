/*
 * Pages the rows of the Web_GoodsSaletypeAnalysis_List stored procedure with the caller's
 * parameters, setting flag to the string "1" before every query. The pager totals the nine columns
 * listed in AddSummaryItems.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Sale
{
    /// <summary>
    /// 商品销售方式分析数据源
    /// </summary>
    [Serializable]
    public class GoodsSaletypeAnalysisDisplay_LineDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 查询参数
        /// </summary>
        /// <param name="pageParams"></param>
        public GoodsSaletypeAnalysisDisplay_LineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        /// <summary>
        /// 查询数据库
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Because this runs inside DoQuery rather than the constructor, any flag the caller
            // supplied is overwritten on each query.
            queryParams["flag"] = "1";
            return AppUtilsFunction.ExecuteProcedure("Web_GoodsSaletypeAnalysis_List", queryParams);
        }
        /// <summary>
        /// Nine result columns are summed, so a column renamed in the procedure must be renamed
        /// here too.
        /// </summary>
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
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
