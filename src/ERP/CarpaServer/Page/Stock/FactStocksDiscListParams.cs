/*
 * A paged data source for the stock distribution list, one row per item with a repeated column
 * group per customer. The constructor seeds fixed query keys and the operator id. `DoQuery`
 * overrides the paging keys, then fetches the table through the report service when its switch is
 * on. It falls back to the stored procedure when the switch is off, the service throws, or the
 * service returns null. `AddSummaryItems` and `ExpandColumn` both walk the result columns from
 * index 12, the first per-customer column, to the end.
 */
using System;
using CarpaServer.Help;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Service;

namespace CarpaServer.Stock
{
    [Serializable]
    public class FactStocksDiscListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Columns before this index are fixed; from here on the table holds one group of columns
        /// per customer.
        /// </summary>
        private const int cCustomerColumnStartIndex = 12;

        public FactStocksDiscListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;

            queryParams = pageParams;
            // The page number starts at 1 and is copied into `StockPageNo` on every query.
            queryParams["intBpageNo"] = 1;
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            // 通过会话对象读取配商品类值
            queryParams["ptypeid"] = UserInfo.PublicManPty;


            queryParams.CheckSetValue("stypeid", "");
            queryParams["sort"] = queryParams.GetValue<string>("sort", "");
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                // These values are reset on each query, so paging values sent by the page for
                // these keys are ignored.
                queryParams["PageRows"] = 9999999;
                queryParams["StockPageRows"] = 10;
                queryParams["GoPageNo"] = 1;
                queryParams["Flag"] = 1;
                queryParams["Index"] = 1;
                queryParams.CheckSetValue("ptypeid", UserInfo.PublicManPty);
                queryParams["StockPageNo"] = queryParams["intBpageNo"];
                queryParams["srcKTypeId"] = queryParams["ktypeid"];
                // A caller-supplied `unitconvert` is kept as a string; without one it becomes
                // `"3"`.
                queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
                queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop",0);//库存控制的状态，0：全部；1：不超上限；2：不超下限(或不超安全)
                // 门店商品分类
                queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");               
                string spName = "Web_QueryFactStockDisList";

                // For reporting, the first stock page is requested with a very large row count so
                // all stock columns come back in one table.
                if (IsReporting)
                {
                    queryParams["StockPageNo"] = 1;
                    queryParams["StockPageRows"] = 9999999;
                }
                // Example paths: switch on and the service returns a table, which is used; switch
                // off, or the service throws, sets `execReport`; a null result also triggers the
                // procedure.
                bool execReport = false;
                System.Data.DataTable table2 = null;
                try
                {
                    if (Help.ReportSwitchHelper.Switch("K03004"))
                    {
                        table2 = Help.ReportSwitchHelper.Exec("K03004", spName, queryParams, false);
                    }
                    else
                    {
                        execReport = true;
                    }
                }
                catch
                {
                    execReport = true;
                }

                //以下代码块作为报表服务异常的备份
                if(execReport || table2 == null)
                    table2 = dbHelper.ExecuteProcedure(spName, queryParams);

                // 不显示商品类型（ptypeid）
                table2.Columns.Remove("ptypeid");
                // `ptypeid` has been removed, so the column indices used in `AddSummaryItems` and
                // `ExpandColumn` count positions after that removal.
                return table2;
            }
            catch (Exception ex)
            {
                // Only the original message is kept; the original exception is not attached as
                // `InnerException`.
                throw new Exception("系统执行出错，请检查！" + ex.Message);
                
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            System.Data.DataTable dataTable = QueryData;
            
            // The overall total column is named first, then every column from index 12 to the last
            // is totalled.
            items.Add("总计实物库存");
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i++)
            {
                items.Add(dataTable.Columns[i].ColumnName);
            }
            // `Convert.ToInt32` turns a null `kcount` value into 0.
            items.Add("_customercount", System.Convert.ToInt32(queryParams["kcount"]));
        }

        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            OperatorBillAuthority billPermission = new OperatorBillAuthority(UserInfo.UserID, "stockDistributing");//库存查询对应单据ID
            System.Data.DataTable dataTable = QueryData;
            info.Name = "Customer";

            // The group width is `fzsl + cbjj + cbje + 1`, each parsed with `int.Parse`, which
            // throws on a missing or non-numeric value. With 1, 0 and 1 the width is 3, so the
            // loop reads columns 12, 15, 18 and so on.
            int columnCount = int.Parse(queryParams["fzsl"].ToString()) + int.Parse(queryParams["cbjj"].ToString())
                + int.Parse(queryParams["cbje"].ToString()) + 1;
                                     

            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += columnCount)
            {
                string columnName = dataTable.Columns[i].ColumnName;

                // This drops the last four characters, the `实物库存` suffix used below; for example
                // `门店A实物库存` becomes `门店A`. A name shorter than four characters would throw.
                columnName = columnName.Substring(0, columnName.Length - 4);

                // Repeated or empty customer names are skipped, so each customer gets one caption.
                if (info.Captions.Contains(columnName) || string.Equals(columnName, string.Empty)) continue;
                info.Captions.Add(columnName);

                // On screen the quantity field is always added; when reporting it needs the `qty`
                // permission.
                if (billPermission.CanShow("qty") || !IsReporting)
                    info.DataFields.Add(columnName + "实物库存");

                // When reporting, the floating-quantity field needs both double-unit mode and the
                // `nqty` permission.
                if ((UserConfig.DoubleUnit && billPermission.CanShow("nqty")) || !IsReporting)
                     info.DataFields.Add(columnName + "浮动数量");

            }
        }

        #endregion       
    }
}
