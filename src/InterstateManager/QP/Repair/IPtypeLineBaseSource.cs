/*
 * Runs the QP_web_IPtypeLine stored procedure for a paged grid with totals. The constructor copies
 * the page's lower-case filter keys into the chv-prefixed names and adds the operator ID. DoQuery
 * passes that same parameter object to the procedure, and AddSummaryItems names the five columns
 * to total.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 授权工时定额明细统计
    /// </summary>
    [Serializable]
    public class IPtypeLineBaseSource : XWDbPagerDataSource
    {
        public IPtypeLineBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            // The original btypeid, ptypeid, etypeid and btypeid1 entries stay in the collection
            // alongside these copies.
            this.queryParams["chvBtypeID"] = this.queryParams["btypeid"];
            this.queryParams["chvPtypeID"] = this.queryParams["ptypeid"];
            this.queryParams["chvEtypeID"] = this.queryParams["etypeid"];
            this.queryParams["chvBtypeID1"] = this.queryParams["btypeid1"];
            this.queryParams["Virtual"] = this.queryParams["Virtual"];
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_web_IPtypeLine", this.queryParams);
        } 
        #region 添加该页面统计项
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("Qty");
            items.Add("TaxTotal");
            items.Add("InsuranceTotal");
            items.Add("CostTotal");
            items.Add("Maoli");
         
        }
        #endregion
    }
}
