/*
 * Builds a pager data source for allocation-distribution queries run through Web_QueryADistList.
 * The constructor fixes display flags and defaults. DoQuery maps lowercase keys onto the
 * procedure's parameter names and picks paging by whether a report is being produced. Result
 * columns from index 4 onward feed both the summary row and the expanded Customer header, in
 * groups of five per name.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;
using System.Data;
namespace CarpaServer.Stock
{
    [Serializable]
    public class allotDistQueryListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Result columns before this index are fixed, and from here on they repeat in five-column
        /// groups.
        /// </summary>
        const int cCustomerColumnStartIndex = 4;
        /// <summary>
        /// allotDistQueryList数据源
        /// </summary>
        /// <param name="pageParams"></param>
        public allotDistQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            queryParams = pageParams;
            queryParams["showje"] = "1";
            queryParams["showdbc"] = "1";
            // Starts on page 1; ResultPageNo reads this key outside reporting.
            queryParams["intBpageNo"] = 1;
            AppUtils.setDefaultValue(queryParams, "ptypeid", UserInfo.PublicManPty);
            AppUtils.setDefaultValue(queryParams, "etypeid", UserInfo.PublicManEty);
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // When reporting, one page of up to 9999999 rows is fetched; otherwise 10 rows of page
            // intBpageNo are fetched.
            queryParams["bCount"] = ResultCount();
            queryParams["aPageNo"] = ResultPageNo();
            queryParams["inKTypeId"] = queryParams["ktypeid"];
            queryParams["outKTypeId"] = queryParams["ktypeid1"];
            queryParams["showTotal"] = queryParams["showje"];
            queryParams["showQtyCj"] = queryParams["showdbc"];
            return AppUtilsFunction.ExecuteProcedure("Web_QueryADistList", queryParams);
        }

        private int ResultCount()
        {
            if (!IsReporting) return 10;
            else
                return 9999999;
        }

        private int ResultPageNo()
        {
            if (IsReporting) return 1;
            else
                return queryParams.GetValue<int>("intBpageNo", 0);
        }
        /// <summary>
        /// 添加合计
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = this.QueryData;
            // Every column from index 4 to the end gets a total.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                items.Add(dt.Columns[i].ColumnName);
            }
            // _customercount carries ktypeid1ids as an int, and Convert.ToInt32 yields 0 when that
            // value is null.
            items.Add("_customercount", Convert.ToInt32(queryParams["ktypeid1ids"]));
        }
        #region IPagerDataColumnExpand 成员
        /// <summary>
        /// 扩展列
        /// </summary>
        /// <param name="info"></param>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = this.QueryData;
            info.Name = "Customer";

            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i += 5)
            {
                string name = dt.Columns[i].ColumnName;
                // Drops the last four characters, so a column named "X入库数量" yields the caption
                // "X".
                name = name.Substring(0, name.Length - 4);
                // A name that already has a caption is skipped, so repeated names add no second
                // group.
                if (info.Captions.Contains(name))
                {
                    continue;
                }
                info.Captions.Add(name); 
                // The five field names rebuild the group's columns in the order that the stride of
                // 5 assumes.
                info.DataFields.Add(name+"入库数量");
                info.DataFields.Add(name + "入库金额");
                info.DataFields.Add(name + "出库数量");
                info.DataFields.Add(name + "出库金额");
                info.DataFields.Add(name + "调数量差");
            }
        }
        #endregion
    }
}
