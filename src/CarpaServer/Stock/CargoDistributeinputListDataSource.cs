/*
 * Builds the cargo distribution list for a paged grid by running the stored procedure
 * Web_QueryCargoDistributeList, first through the K03005 report switch and otherwise directly on
 * the database. The constructor and DoQuery fill queryParams, and the procedure's output
 * parameters are kept in the data field. AddSummaryItems and ExpandColumn then read the returned
 * table: fixed columns come first, and from index 10 onward each customer has a group of four
 * columns.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using CarpaServer.Help;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 货物调配单分页合并DataProcessor
    /// </summary>
    [Serializable]
    public class CargoDistributionXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        /// <summary>
        /// The body is empty and does not call base, so no extra processing runs after the pager
        /// join.
        /// </summary>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }

    [Serializable]
    public class CargoDistributeinputListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        //客户开始列序号
        private const int cCustomerColumnStartIndex = 10;

        /// <summary>
        /// Resets paging to the first page and clears the code, name and entry filters before any
        /// query runs.
        /// </summary>
        public CargoDistributeinputListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;

            this.queryParams = pageParams;
            this.queryParams["intBpageNo"] = 1;
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["entrycode"] = "";
            this.queryParams["OperatorID"] = UserInfo.UserID;

            this.queryParams["ptypeid"] = UserInfo.PublicManPty;
            this.queryParams.CheckSetValue("stypeid", "");
            this.queryParams["unitconvert"] = 3;
            this.queryParams["colcount"] = 0;
        }
        //附加参数
        [NeedSerialized]
        private IHashObject data = new HashObject();

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // With such a large page size, every row comes back as one page.
            this.queryParams["PageRows"] = 9999999; //取消每页行数的设置，默认读取为1000
            //库存客户列数
            this.queryParams["StockPageRows"] = cCustomerColumnStartIndex;
            this.queryParams["GoPageNo"] = 1;//货权页数为1
            this.queryParams["Flag"] = 1;
            this.queryParams["Index"] = 1;
            this.queryParams["Sort"] = "ASC";

            queryParams.CheckSetValue("ptypeid", UserInfo.PublicManPty);

            //库存和货权分页
            this.queryParams["StockPageNo"] = this.queryParams["intBpageNo"];
            //查询条件
            //企业库区
            this.queryParams["srcKTypeId"] = this.queryParams["ktypeid"];
            this.queryParams["showstockstop"] = this.queryParams.GetValue<int>("showstockstop", 0);

            string procName = "Web_QueryCargoDistributeList";

            #region 作为报表查询
            // In reporting mode, stock paging is forced to page 1 with an unbounded row count, so
            // the report gets every row.
            if (this.IsReporting)
            {
                //库存和货权分页
                this.queryParams["StockPageNo"] = 1;
                //库存和货权分页行数
                this.queryParams["StockPageRows"] = 9999999; //取消每页行数的设置，默认读取为1000
            }
            #endregion



            #region 报表提速
            bool swithFailure = false;//报表异常标记
            DataTable searchTemp = null;
            try
            {
                // If the switch is off, or if it throws, swithFailure makes the code fall back to
                // the direct procedure call below. A null result from the switch also triggers the
                // fallback.
                if (!ReportSwitchHelper.Switch("K03005"))
                    swithFailure = true;
                else
                    searchTemp = ReportSwitchHelper.Exec("K03005", procName, out data, queryParams, false);
            }
            catch
            {
                swithFailure = true;
            }
            #endregion
            #region Old
            if (swithFailure || searchTemp == null)
                searchTemp = dbHelper.ExecuteProcedureAndOutputParameter(procName, out data, queryParams);
            #endregion

            searchTemp.Columns.Remove("ptypeid");

            return searchTemp;
        }



        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable data = this.QueryData;

            items.Add("总计账面库存");
            items.Add("总计成本金额");
            items.Add("总计浮动数量");

            // Adds a total for each customer column. Cost average columns are skipped, so averages
            // are not summed.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                if (data.Columns[i].ColumnName.EndsWith("成本均价"))
                    continue;

                items.Add(data.Columns[i].ColumnName);
            }
            // Passes on the customer count that the procedure returned as an output parameter.
            items.Add("_customercount", this.data["colCount"]);
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable data = this.QueryData;

            info.Name = "Customer";

            // Walks one four-column group per customer. For example, "A账面库存" has its
            // four-character suffix cut off, giving the caption "A". Captions that were already
            // added are skipped.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i += 4)
            {
                string customerName = data.Columns[i].ColumnName;
                customerName = customerName.Substring(0, customerName.Length - 4);//去尾部"账面库存"

                if (info.Captions.Contains(customerName))
                    continue;

                info.Captions.Add(customerName);
                info.DataFields.Add(customerName + "账面库存");
                // In a single-unit report the floating quantity field is left out, so each
                // customer gets three data fields there instead of four.
                if (UserConfig.DoubleUnit || !IsReporting)
                {
                    info.DataFields.Add(customerName + "浮动数量");
                }
                info.DataFields.Add(customerName + "成本均价");
                info.DataFields.Add(customerName + "成本金额");
            }
        }
    }
}
