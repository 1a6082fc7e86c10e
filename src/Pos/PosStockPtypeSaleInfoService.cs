/*
 * Backs the product sales statistics report. Initialize puts a PosStockPtypeSaleInfoDataSource
 * into Context. The source calls Web_QueryPosStockPtypeSaleInfo with queryflag 1 for a page of
 * rows and queryflag 2 for the totals row, sharing a single queryParams object between both calls.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Web;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Pos
{
    /// <summary>
    /// 报表查询 -> 商品销售统计表
    /// </summary>
    [NeedLogin]//AJAX请求需加此描述
    public class PosStockPtypeSaleInfoService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["PosStockPtypeSaleInfoDataSource"] = new PosStockPtypeSaleInfoDataSource(PageParams);
        }
    }

    /// <summary>
    /// 查询
    /// </summary>
    [Serializable]
    public class PosStockPtypeSaleInfoDataSource : XWSpPagerDataSource, IPagerDataSort
    {
        /// <summary>
        /// 交易单总数
        /// </summary>
        private int intBillCount = 0;

        public PosStockPtypeSaleInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the page parameter object itself, so the flags set later are also
            // visible through pageParams.
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            if (IsReporting)
            {
                // On export, chrFlag 2 is sent and PageNo is not recalculated.
                queryParams["chrFlag"] = 2; //如果是导出，需要传2
            }
            else
            {
                // Converts the zero-based first row into a one-based page number. For example,
                // first 40 and count 20 give ceil(41 / 20) = 3.
                int intcurpageno = Convert.ToInt32(Math.Ceiling((decimal)(first + 1) / count));
                queryParams["PageNo"] = intcurpageno;
            }
            queryParams["UserDeRowCount"] = count;
            // Reset on every query, because DoSum leaves queryflag set to "2" in the shared
            // parameters.
            queryParams["queryflag"] = "1";
            DataTable table = AppUtilsFunction.ExecuteProcedure("Web_QueryPosStockPtypeSaleInfo", queryParams);
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            IHashObject summary = GetSumData();
            // The totals row must contain qty, total, costtotal and maoli.
            items.Add("qty", summary["qty"]);
            items.Add("total", summary["total"]);
            items.Add("costtotal", summary["costtotal"]);
            items.Add("maoli", summary["maoli"]);
        }

        /// <summary>
        /// 必须重写，总计行计算
        /// </summary>
        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            // The totals call forces PageNo to 1. It reads totalnum from the first returned row as
            // the item count, so the procedure must return at least one row.
            queryParams["PageNo"] = 1;
            queryParams["queryflag"] = "2";
            IHashObjectList table = null;
            table = AppUtilsFunction.ProcedureSelect("Web_QueryPosStockPtypeSaleInfo", queryParams);
            itemCount = Convert.ToInt32(table[0]["totalnum"]);
            return table[0];
        }
    }
}
