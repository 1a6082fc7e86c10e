/*
 * Builds the POS store sales detail report. The constructor fills the query parameters with filter
 * defaults and the current user. DoQuery passes those parameters to the
 * Web_QueryPosStoreSaleDetailsInfo stored procedure, and GetResultDataTable post-processes the
 * returned rows. AddSummaryItems reads the same parameters to decide whether the discount column
 * is totalled.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Pose
{
    /// <summary>
    /// POS门店销售明细表
    /// </summary>
    [Serializable]
    public class PosStoreSaleDetailsBaseDataSource : XWDbPagerDataSource
    {
        public PosStoreSaleDetailsBaseDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            // Missing filters default to empty strings. The three bill-type switches default to
            // "1" and isshowpre and showredbill default to "0", so callers pass only what they
            // change.
            queryParams = PageParams;
            queryParams["ktypeid"] = PageParams.GetValue<string>("ktypeid", "");
            queryParams["stypeid"] = PageParams.GetValue<string>("stypeid", "");
            queryParams["startdate"] = PageParams.GetValue<string>("startdate", "");
            queryParams["enddate"] = PageParams.GetValue<string>("enddate", "");
            queryParams["starttime"] = PageParams.GetValue<string>("starttime", "");
            queryParams["endtime"] = PageParams.GetValue<string>("endtime", "");
            queryParams["posid"] = PageParams.GetValue<string>("posid", "");
            queryParams["etypeid"] = PageParams.GetValue<string>("etypeid", "");
            queryParams["ptypeid"] = PageParams.GetValue<string>("ptypeid", "");
            queryParams["vipcardid"] = PageParams.GetValue<string>("vipcardid", "");
            queryParams["btypeid"] = PageParams.GetValue<string>("btypeid", "");
            queryParams["isretail"] = PageParams.GetValue<string>("isretail", "1");
            queryParams["isretailback"] = PageParams.GetValue<string>("isretailback", "1");
            queryParams["isposbill"] = PageParams.GetValue<string>("isposbill", "1");
            queryParams["isshowpre"] = PageParams.GetValue<string>("isshowpre", "0");
            queryParams["showredbill"] = PageParams.GetValue<string>("showredbill", "0");
            queryParams["ptypecategoryid"] = PageParams.GetValue<string>("ptypecategoryid", string.Empty);
            // The operator is taken from the logged-in user, overwriting any OperatorID the page
            // sent.
            queryParams["OperatorID"] = UserInfo.UserID;
        }
        
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {

            // The dbHelper argument is not used; the procedure runs through AppUtilsFunction
            // inside a helper scope that is disposed when this block ends.
            using (AppUtils.CreateDbHelper())
            {
                DataTable dtTemp = AppUtilsFunction.ExecuteProcedure("Web_QueryPosStoreSaleDetailsInfo", queryParams);
                DataTable dtTile = GetResultDataTable(dtTemp);
                return dtTile;

            }
           
        }


        #region 获取最后的表格

        /// <summary>
        /// 预餐：得到最终的表格 附加属性 辅助规格列 辅助数量列 优惠金额列
        /// </summary>
        /// <param name="dt"></param>
        public DataTable GetResultDataTable(DataTable dt)
        {
            IHashObject temp = new HashObject();
            string billCode = "";
            string flowcode = "";
            string redword = "0";
            // Add throws if the procedure already returns a column with any of these names, and
            // the loop below needs billcode, flowcode, redword and premoney in every row.
            dt.Columns.Add("preferencemoney", typeof(decimal));
            dt.Columns.Add("conversionrelationship", typeof(string));
            dt.Columns.Add("assistantunit", typeof(string));
            dt.Columns.Add("customassistantunit", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                billCode = dr["billcode"].ToString();
                flowcode = dr["flowcode"].ToString();
                redword = dr["redword"].ToString();

                // Only the first row for each billcode, flowcode and redword key keeps its
                // discount, so an amount repeated on rows with the same key is counted once; rows
                // (B1,F1,0), (B1,F1,0), (B1,F2,0) get premoney, 0, premoney. The stored value is
                // always the flowcode already in the key, so the second test never changes the
                // outcome.
                if (!(temp.Keys.Contains(billCode + "," + flowcode + "," + redword) && temp.GetValue<string>(billCode + "," + flowcode + "," + redword, "") == flowcode))
                {
                    dr["preferencemoney"] = AppUtils.FormatNumberZero(dr["premoney"],2);
                    temp[billCode + "," + flowcode + "," + redword] = flowcode;
                }
                else
                {
                    dr["preferencemoney"] = 0;
                }

                // These columns stay empty for every row.
                dr["conversionrelationship"] = string.Empty;
                dr["assistantunit"] = string.Empty;
                dr["customassistantunit"] = string.Empty;

               
            }

            return dt;
        }
        #endregion

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("mqty");
            items.Add("nbrcqty");
            items.Add("qty");
            items.Add("nsaletotal");
            items.Add("ndiscounttotal");
            items.Add("ntotal");
            // The discount total appears only when the page asks for it, and it sums
            // preferencemoney, which is already zero on repeated keys.
            if (queryParams.GetValue<string>("isshowpre") == "1")
                items.Add("preferencemoney");

        }
    }
}
