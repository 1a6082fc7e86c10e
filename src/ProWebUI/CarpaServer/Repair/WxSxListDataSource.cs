/*
 * Provides paged data sources for the 委修送修 summary and detail pages. Each one stores the caller's
 * parameters with the operator id added and runs a single stored procedure through
 * AppUtilsFunction instead of the dbHelper it is given. The detail source also adds a qty3 column
 * holding each row's quantity signed by its bill type.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;


namespace CarpaServer.Repair
{
    /// <summary>
    /// 委修送修汇总页面数据源
    /// </summary>
    [Serializable]
    public class WxSxListDataSource: XWDbPagerDataSource
    {
        public WxSxListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Writes into the caller's pageParams, which queryParams now refers to.
            queryParams["chvOperatorID"] = UserInfo.UserID;
        }

        #region IPagerDataSource 成员

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_WxSxListQuery", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
        #endregion

    }


    /// <summary>
    /// 委修送修明细页面数据源
    /// </summary>
    [Serializable]
    public class WxSxDetailDataSource : XWDbPagerDataSource
    {
        public WxSxDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // The detail rows are always requested sorted by bill date in ascending order,
            // overwriting any caller sort.
            queryParams["sortfield"] = "billdate";
            queryParams["sorttype"] = "asc";
        }

        #region IPagerDataSource 成员

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_WxSxDetailQuery", queryParams);
            decimal qty= new decimal(0);
            dt.Columns.Add("qty3", typeof(decimal));
            // qty is reset after every row, so qty3 is that row's own signed quantity and not a
            // running sum. For example, qty 4 gives 4 for billtype 169 and -4 for any other type.
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["billtype"].ToString() == "169")
                {
                    qty += Convert.ToDecimal(dr["qty"]);
                }
                else
                {
                    qty -= Convert.ToDecimal(dr["qty"]);
                }
                
                dr["qty3"] = qty;
                qty = new decimal(0);
            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // qty3 is summed like the two raw quantity columns, so its total is the net of the
            // positive and negative rows.
            items.Add("qty1");
            items.Add("qty2");
            items.Add("qty3");
        }

        #endregion
    }
}
