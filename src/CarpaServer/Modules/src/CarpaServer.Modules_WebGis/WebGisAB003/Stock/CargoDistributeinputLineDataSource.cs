/*
 * Feeds a pager with rows from the stored procedure Web_QueryCargoDistributeLine and lays out the
 * per-customer columns that follow the fixed leading columns. The constructor keeps the page
 * parameters and sets defaults. DoQuery maps them onto the procedure's parameter names, runs it,
 * keeps its output parameters in data and drops the ptypeid column. AddSummaryItems and
 * ExpandColumn then walk the queried table from column index 10, and AddSummaryItems reads
 * colCount from the output parameters DoQuery stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    //联查货单往来明细pager数据源
    [Serializable]
    public class CargoDistributeinputLineDataSource
        : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Index of the first per-customer column; DoQuery also passes this value as StockPageRows.
        /// </summary>
        private const int cCustomerColumnStartIndex = 10;

        [NonSerialized]
        private DataTable table;
        /// <summary>
        /// Replaced by the procedure's output parameters in DoQuery; AddSummaryItems reads colCount
        /// from it.
        /// </summary>
        [NeedSerialized]
        private IHashObject data = new HashObject();  //在查询存储过程中添加或获取自定义输出参数

        /// <summary>
        /// 构造函数。
        /// </summary>
        public CargoDistributeinputLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;

            // The caller's object is kept, not copied, so the defaults below are written into it
            // as well.
            this.queryParams = pageParams;
            this.queryParams["intBpageNo"] = 1;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("stypeid", "");
            this.queryParams["unitconvert"] = 3;
            this.queryParams["colcount"] = 0;
            this.queryParams["showzeroqty"] = "0";
        }
        /// <summary>
        /// 查询数据库并返回查询的数据表对象。
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A very large row count so the procedure returns every row in one page.
            this.queryParams["PageRows"] = 9999999;
            this.queryParams["StockPageRows"] = cCustomerColumnStartIndex;
            this.queryParams["GoPageNo"] = 1;
            this.queryParams["Flag"] = 1;
            this.queryParams["Index"] = 1;
            this.queryParams["Sort"] = "ASC";
            // Starts at 1 because the constructor set intBpageNo to 1.
            this.queryParams["StockPageNo"] = this.queryParams["intBpageNo"];
            this.queryParams["srcKTypeId"] = this.queryParams["ktypeid"];
            this.queryParams["szEntryCode"] = this.queryParams["entrycode"];
            this.queryParams["PTypeIdMx"] = this.queryParams["ptypeid"];
            this.queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);


            string spname = "Web_QueryCargoDistributeLine";

            // When reporting, stock paging is widened to one page of 9999999 rows so that nothing
            // is cut off.
            if (IsReporting)
            {
                this.queryParams["StockPageNo"] = 1;
                this.queryParams["StockPageRows"] = 9999999;
            }

            this.table = dbHelper.ExecuteProcedureAndOutputParameter(spname, out data, queryParams);
            // DataColumnCollection.Remove throws if the result has no ptypeid column.
            table.Columns.Remove("ptypeid");
            return table;
        }

        /// <summary>
        /// 增加统计合计项目。
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = this.QueryData;
            items.Add("总计账面库存");
            items.Add("总计成本金额");
            items.Add("总计浮动数量");
            // Average-cost columns are skipped, so only quantity and amount columns get totals.
            for (int i = cCustomerColumnStartIndex; i < base.TableColumnCount; i++)
            {
                //判断列为成本均价则不统计
                if (dt.Columns[i].ColumnName.EndsWith("成本均价"))
                {
                    continue;
                }
                items.Add(dt.Columns[i].ColumnName);
            }
            items.Add("_customercount", data["colCount"]);
        }
        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = this.QueryData;
            info.Name = "Customer";
            // Steps by 5 because each customer has five columns; a caption is the first column's
            // name without its last four characters, e.g. "A账面库存" gives "A".
            for (int i = cCustomerColumnStartIndex; i < base.TableColumnCount; i += 5)
            {
                string name = dt.Columns[i].ColumnName;
                name = name.Substring(0, name.Length - 4);
                if (info.Captions.Contains(name))
                    continue;

                info.Captions.Add(name);
                info.DataFields.Add(name + "账面库存");
                //增加是否是双单位，无双单位则不现指浮动数量字段，只显示一个单位
                if (UserConfig.DoubleUnit || !IsReporting)
                {
                    info.DataFields.Add(name + "浮动数量");
                }
                info.DataFields.Add(name + "成本均价");
                info.DataFields.Add(name + "成本金额");
                info.DataFields.Add(name + "自定义辅助数量");
            }
        }

        #endregion
    }
}
