/*
 * Runs the Web_SalePTypeMonthListReport procedure as a paged data source and builds expandable
 * column groups from its results. The constructor seeds fixed paging, unit and parent parameters.
 * DoQuery either lifts paging for reporting or derives parid. AddSummaryItems and ExpandColumn
 * both read the QueryData columns from index 10 onward.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Stat;

namespace CarpaServer {
    [System.Serializable]
    public class FillCgMonthLIstDataSource : XWDbPagerDataSource, Carpa.Web.Script.IPagerDataColumnExpand {
        public FillCgMonthLIstDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString) {
            queryParams = pageParams;
            queryParams["Flag"] = "ZH";
            queryParams["mPageNo"] = 1;
            queryParams["mSize"] = 12;
            queryParams["IsPrint"] = 0;
            queryParams["bPageNo"] = 1;
            queryParams["bSize"] = 14;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["unitconvert"] = 3;
            queryParams["parid"] = "00000";
            // The month page size is lifted to 999999 only when the caller's flag is "sale" and
            // its sort value is true.
            bool sort = (queryParams["flag"].ToString() == "sale") && queryParams.GetValue<bool>("sort") ? true : false;
            if (sort == true) {
                queryParams["mSize"] = 999999;
            }


        }

        protected override DataTable DoQuery(DbHelper dbHelper) {
            string spName = string.Empty;
            spName = "Web_SalePTypeMonthListReport";
            // Reporting fetches everything in one print pass with both page sizes at 999999, and
            // leaves parid unchanged.
            if (IsReporting) {
                queryParams["mPageNo"] = 1;
                queryParams["mSize"] = 999999;
                queryParams["IsPrint"] = 1;
                queryParams["bPageNo"] = 1;
                queryParams["bSize"] = 999999;

                return AppUtilsFunction.ExecuteProcedure(spName, queryParams);
            }
            else {

                string ptypeid = (queryParams["ptypeid"]).ToString();
                // parid drops the last five characters of ptypeid, so "0000100002" gives "00001";
                // ids of five or fewer characters keep "00000".
                if (ptypeid.Length > 5) queryParams["parid"] = ptypeid.Substring(0, ptypeid.Length - 5);
                DataTable table = AppUtilsFunction.ExecuteProcedure(spName, queryParams);

                return table;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items) {
            DataTable table = QueryData;
            // Every column from index 10 to the end gets a summary; earlier columns get none.
            for (int i = 10; i < TableColumnCount; i++) {
                items.Add(table.Columns[i].ColumnName);
            }
            items.Add("_customercount", StatUtils.GetTwoDateMonth(StringHelper.DateToStr(queryParams["startDate"]), StringHelper.DateToStr(queryParams["endDate"]), Convert.ToInt32(queryParams["mPageNo"])));

        }

        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(Carpa.Web.Script.ColumnExpandInfo info) {
            DataTable table = QueryData;
            info.Name = "Customer";
            // Columns are read in steps of three, and the first name of each three, minus its last
            // two characters, becomes a caption, so "X数量" gives "X"; a caption already seen adds
            // no fields. The fields added are the caption plus 数量, plus 浮动数量 under double units,
            // plus 金额.
            for (int i = 10; i < TableColumnCount; ) {
                string txt = table.Columns[i].ColumnName;
                txt = txt.Substring(0, txt.Length - 2);
                if (info.Captions.Contains(txt) == true) {
                }
                else {
                    info.Captions.Add(txt);
                    info.DataFields.Add(txt + "数量");

                    if (UserConfig.DoubleUnit) {
                        info.DataFields.Add(txt + "浮动数量");
                    }
                    info.DataFields.Add(txt + "金额");
                }
                i += 3;
            }
        }

        #endregion
    }
}
