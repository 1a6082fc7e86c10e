/*
 * On each Initialize, calls one stored procedure twice with different flags to load the two
 * bill-type lists. It keeps the lists in static fields and in the page Context, then builds the
 * summary data source from the page parameters.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 实物库存出入汇总：入库、出库的单据类型各成一组数量列
    /// </summary>
    [NeedLogin]
    public class PhysicalInventoryOutputSummaryListService : PageService
    {
        /// <summary>入库的单据类型（各行的 billtype、billname）</summary>
        public static IHashObjectList inList;

        /// <summary>出库的单据类型</summary>
        public static IHashObjectList outList;

        /// <summary>取入、出库的单据类型（Web_QueryPhysicalInventoryBillTypes，flag 1 入库、2 出库），建页面的数据源</summary>
        public override void Initialize()
        {
            base.Initialize();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@flag", 1);
                // The lists are static, so each page load replaces the values that every other
                // instance of this service reads.
                inList = dbHelper.ProcedureSelect("Web_QueryPhysicalInventoryBillTypes");
                dbHelper.AddParameter("@flag", 2);
                outList = dbHelper.ProcedureSelect("Web_QueryPhysicalInventoryBillTypes");
            }
            Context["inList"] = inList;
            Context["outList"] = outList;
            Context["DataSource"] = new PhysicalInventoryOutputSummaryList(PageParams);
        }
    }
}
