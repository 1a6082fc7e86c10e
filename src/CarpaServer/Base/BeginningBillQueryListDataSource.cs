/*
 * Runs the paged query of opening receivable and payable bills. The constructor fills in missing
 * filter values and records the current user as operator. DoQuery passes those values to a stored
 * procedure and then edits the returned rows in memory. When a dealer or customer filter is set,
 * rows of bill type 421 or 422 are removed; otherwise type 421 rows stay but lose their money
 * amounts.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;

namespace CarpaServer.Base {
    /// <summary>
    /// 期初应收应付查询
    /// </summary>
    [Serializable]
    public class BeginningBillQueryListDataSource : XWDbPagerDataSource {

        public BeginningBillQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString) {
            // The lines below read and rewrite this same object, so it must be assigned first;
            // each missing key defaults to an empty string, so the procedure always gets every
            // key.
            this.queryParams = pageParams;
            queryParams["stypeid"] = queryParams.GetValue<string>("stypeid", ""); //门店
            queryParams["etypeid"] = queryParams.GetValue<string>("etypeid", "");//员工
            queryParams["btypeid"] = queryParams.GetValue<string>("btypeid", "");//客户
            queryParams["Beginbilltype"] = queryParams.GetValue<string>("Beginbilltype", "");//期初单类型IC 420 销售，421普通折扣，422品牌折扣

            queryParams["dealbtypeid"] = queryParams.GetValue<string>("dealbtypeid", ""); //经销商
            // Always overwritten with the logged-in user, whatever the caller sent.
            queryParams["operatorid"] = UserInfo.UserID;//制单人

            queryParams["dtypeid"] = queryParams.GetValue<string>("dtypeid", "");//往来单位
            queryParams["etypeid"] = queryParams.GetValue<string>("etypeid", "");//往来人员
            queryParams["showempty"] = queryParams.GetValue<bool>("showempty");//显示0  如果为1 那么显示所有 否则仅显示一条数据 startdate 表示已日期查询查询期初账表

        }
        /// <summary>
        /// 执行查询
        /// </summary>
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
          

            DataTable __queryInfoTable = dbHelper.ExecuteProcedure("Web_Bill_BeginningBillQuery", this.queryParams);
            for (int i = 0; i < __queryInfoTable.Rows.Count; i++)
            {
                // The test does not depend on the row, so every row takes the same branch.
                if ((queryParams["dealbtypeid"] != null && queryParams["dealbtypeid"].ToString() != "") || (queryParams["btypeid"] != null && queryParams["btypeid"].ToString() != ""))
                {
                    if (__queryInfoTable.Rows[i]["billtype"].ToString() == "421" || __queryInfoTable.Rows[i]["billtype"].ToString() == "422") //经销商
                    {
                        __queryInfoTable.Rows.RemoveAt(i);
                        // Stepping back re-checks the index that now holds the next row: removing
                        // row 2 of 5 shifts old row 3 to index 2, which would otherwise be
                        // skipped.
                        i--;
                    }
                }
                else //往来单位
                {
                    //IC转换为总部往来
                    if (__queryInfoTable.Rows[i]["billtype"].ToString() == "421")
                    {
                        // The row is kept and only its two totals are cleared.
                        __queryInfoTable.Rows[i]["totalmoney"] = DBNull.Value;
                        __queryInfoTable.Rows[i]["ntotalmoney"] = DBNull.Value;
                    }
                }
            }


            return __queryInfoTable;

          
        }
    }
}
