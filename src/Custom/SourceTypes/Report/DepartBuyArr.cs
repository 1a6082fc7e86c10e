/*
 * Supplies a paged report data source for per-line department purchase statistics. The constructor
 * fills in the operator and unit parameters, DoQuery first tries the switch-controlled path for
 * report B02003 and otherwise runs Web_DepartmentCGTJLineQuery directly, and AddSummaryItems names
 * the columns to be totalled.
 */
using System;
using System.Data;
using Carpa.Web.Script;
namespace CarpaServer.Account
{
    /// <summary>
    /// 部门采购统计--分析行
    /// </summary>
    [System.Serializable]
    public class DepartBuyDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public DepartBuyDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            // unitvalue is assigned outright, so any value the caller passed is always replaced
            // with 3.
            this.queryParams["unitvalue"] = 3;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="dbHelper">数据库助手</param>
        /// <returns>查询结果</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            bool flag = false;
            DataTable dataTable = null;
            try
            {
                // The switched call is used only when switch B02003 is on, and it receives the
                // same procedure name and parameters as the direct call below.
                if (CarpaServer.Help.ReportSwitchHelper.Switch("B02003"))
                    dataTable = CarpaServer.Help.ReportSwitchHelper.Exec("B02003", "Web_DepartmentCGTJLineQuery", this.queryParams, true);
                else
                    flag = true;
            }
            catch
            {
                // Any exception from the switched path is swallowed and only triggers the direct
                // call.
                flag = true;
            }
            // The procedure is run directly when the switch is off, when the switched call threw,
            // or when it returned null.
            if (flag || dataTable == null)
                return AppUtilsFunction.ExecuteProcedure("Web_DepartmentCGTJLineQuery", this.queryParams);
            else
                return dataTable;
        }

        /// <summary>
        /// 添加汇总项表达式
        /// </summary>
        /// <param name="items">汇总项集合</param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("qty0");
            items.Add("total");
            items.Add("totaltax");
            items.Add("notaxtotal");
            items.Add("nqty");
            items.Add("gift_qty");
            items.Add("pretotal");
            items.Add("discountge");
        }
    }
}
