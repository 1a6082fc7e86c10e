/*
 * Supplies paged product batch query results. The constructor fixes the sort to bill date
 * descending and stamps the current operator and a default stype into the shared query parameters.
 * DoQuery uses the switched report engine for report "K03013" when that is enabled, and otherwise
 * runs the Web_QueryPTypePC stored procedure. GetResultDataTable then adds display strings for the
 * cost columns, masking them with asterisks for some bill types when the cost-price limit is off.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    #region PTypePcGzCxDataSource

    [Serializable]
    public class PTypePcGzCxDataSource : XWDbPagerDataSource
    {
        public PTypePcGzCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The sort field and order always overwrite any caller values, while stypeid goes
            // through CheckSetValue instead.
            queryParams["sortfield"] = "b.billdate";
            queryParams["sorttype"] = "desc";
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID); 
         }

        #region 执行查询

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Passed as 1 or 0 rather than as a boolean.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            // A missing "ph" key is stored as an empty string so the procedure still gets that
            // parameter.
            if (!queryParams.ContainsKey("ph"))
                queryParams["ph"] = "";
            #region 新报表切换（接口统一）
            bool isOld = false;
            DataTable dt = null;
            try
            {
                if (CarpaServer.Help.ReportSwitchHelper.Switch("K03013"))
                    dt = CarpaServer.Help.ReportSwitchHelper.Exec("K03013", "Web_QueryPTypePC", queryParams, true);
                else
                    isOld = true;
            }
            catch
            {
                // Any exception from the switched path is swallowed, and the stored procedure runs
                // instead.
                isOld = true;
            }
            #endregion

            // A null result from the switched path also falls back, so a table is returned
            // whenever the procedure succeeds.
            if (isOld || dt == null)
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypePC", queryParams);
            else
                return dt;

        }
        #endregion

        /// <summary>
        /// The table needs billtype, costprice, costtotal and qty columns. A second call on the
        /// same table fails because the added column names already exist.
        /// </summary>
        public DataTable GetResultDataTable(DataTable dt)
        {
            string billtype = "";
            string strIsChk = "1";
            // "1" (cost shown for every row) only when LIMIT_CHECKCOSTPRICE is true.
            if (Limit.LIMIT_CHECKCOSTPRICE) strIsChk = "1"; else strIsChk = "0";
            dt.Columns.Add("ncostprice", typeof(string));//星*格式化后的
            dt.Columns.Add("ncosttotal", typeof(string));//星*格式化后的
            foreach (DataRow dr in dt.Rows)
            {
                billtype = dr["billtype"].ToString();
                if (strIsChk == "1")
                {
                    // Price is formatted to 4 decimals and total to 2.
                    dr["ncostprice"] = AppUtils.FormatNumberZero(dr["costprice"], 4);
                    dr["ncosttotal"] = AppUtils.FormatNumberZero(dr["costtotal"],2);
                }
                else
                {
                    // Bill type 157 is masked only when qty is positive. For example, a 157 row
                    // with qty -3 still shows its formatted cost.
                    if (billtype == "34"
                        || billtype == "188"
                        || billtype == "17" //盘点
                        || billtype == "21"//出库
                        || billtype == "9"
                        || billtype == "14" //入库
                        || billtype == "57"
                        || billtype == "16" //调价
                        || billtype == "126"
                        || billtype == "139"
                        || billtype == "6"
                        || billtype == "161"
                        || billtype == "144"
                        || billtype == "146"
                        || (billtype == "157" && Convert.ToDecimal(dr["qty"]) > 0)
                        || billtype == "173"  //报损报溢
                        || billtype == "174"  //报损报溢
                        || billtype == "201" 
                        || billtype == "202"
                        )
                    {

                        dr["ncostprice"] = "****";//星*格式化后的
                        dr["ncosttotal"] = "****";//星*格式化后的
                    }
                    else
                    {
                        dr["ncostprice"] = AppUtils.FormatNumberZero( dr["costprice"],4);
                        dr["ncosttotal"] = AppUtils.FormatNumberZero(dr["costtotal"],2);
                    }
                }
                
            }
            return dt;

        }

    }
    #endregion
}
