/*
 * Feeds a paged report of bill statistics lines. The constructor copies the page's request keys
 * into the parameter names the query helper reads, and adds the current user and a fixed check
 * flag. DoQuery hands those parameters to BillIndexStatReportLineDataSourceHelper, which returns
 * the table and sets showhj through an out parameter. AddSummaryItems then picks the totalled
 * columns by showItem and masks money totals when showhj is 0, so the summary matches the latest
 * query only if DoQuery has run first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;

namespace CarpaServer.Vch
{
    [Serializable]
    public class BillIndexStatReportLineDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Starts at 1, so totals show unmasked until a query sets it; after DoQuery, 0 means money
        /// totals are replaced by "****".
        /// </summary>
        int showhj = 1;

        public BillIndexStatReportLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's pageParams object, so the keys written below are
            // added to that same hash object too.
            queryParams = pageParams;
            this.queryParams["chvOperatorID"] = UserInfo.UserID;
            this.queryParams["VchType"] = queryParams["billtype"];
            this.queryParams["BeginDate"] = queryParams["startdate"];
            this.queryParams["Parid"] = queryParams["typeid"];
            this.queryParams["chvBtypeName"] = queryParams["btypeid"];
            this.queryParams["chvEtypeName"] = queryParams["etypeid"];
            this.queryParams["chvKtypeName"] = queryParams["ktypeid"];
            // The check flag is always "t", whatever the page sends.
            this.queryParams["IFCheck"] = "t";
            this.queryParams["chvKtypeName2"] = queryParams["ktypeid1"];
            this.queryParams["ifAssets"] = queryParams["ifAssets"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            BillIndexStatReportLineDataSourceHelper vhelper = new BillIndexStatReportLineDataSourceHelper(dbHelper);
            // The out argument overwrites showhj on every query.
            return vhelper.DoQuery(queryParams, out showhj);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // A missing showItem converts to 0 and matches no case, as do 9 and any value outside
            // 1–8 and 10, so no summary items are added; a non-numeric string makes
            // Convert.ToInt32 throw.
            switch (Convert.ToInt32(queryParams["showItem"]))
            {
                case 1:
                    #region 金额明细
                    items.Add("qty");
                    if (showhj == 0)
                    {
                        items.Add("ntotal", "****");
                        items.Add("ntaxtotal", "****");
                    }
                    else
                    {
                        items.Add("ntotal");
                        items.Add("ntaxtotal");
                    }
                    break;
                #endregion
                case 2:
                    #region 数量明细
                    items.Add("qty");
                    if (showhj == 0) items.Add("ntaxtotal", "****");
                    else items.Add("ntaxtotal");
                    break;
                #endregion
                case 3:
                    #region 多单位数量明细
                    items.Add("qty");
                    if (showhj == 0) items.Add("ntotal", "****");
                    else items.Add("ntotal");
                    break;
                #endregion
                case 4:
                    #region 现金收支明细
                    // Case 4 totals two quantity columns and two money columns; only the money
                    // pair is masked.
                    items.Add("rqty");
                    items.Add("cqty");
                    if (showhj == 0)
                    {
                        items.Add("nrtotal", "****");
                        items.Add("nctotal", "****");
                    }
                    else
                    {
                        items.Add("nrtotal");
                        items.Add("nctotal");
                    }
                    break;
                #endregion
                case 5:
                    #region 综合送仓数统计
                    // Cases 5 and 6 total the same single column with the same masking.
                    if (showhj == 0) items.Add("total", "****");
                    else items.Add("total");
                    break;
                #endregion
                case 6:
                    #region 综合送仓额统计
                    if (showhj == 0) items.Add("total", "****");
                    else items.Add("total");
                    break;
                #endregion
                case 7:
                    #region 固定资产明细表
                    // Cases 7 and 8 total only quantity columns, so showhj has no effect on them.
                    items.Add("qty");
                    break;
                #endregion
                case 8:
                    #region 固定资产折旧明细表
                    items.Add("rqty");
                    items.Add("cqty");
                    break;
                #endregion
                case 10:
                    #region 工伤保险明细表
                    items.Add("qty");
                    if (showhj == 0)
                    {
                        items.Add("ntotal", "****");
                        items.Add("ntaxtotal", "****");
                    }
                    else
                    {
                        items.Add("ntotal");
                        items.Add("ntaxtotal");
                    }
                    break;
                #endregion
            }
        }
    }
}
