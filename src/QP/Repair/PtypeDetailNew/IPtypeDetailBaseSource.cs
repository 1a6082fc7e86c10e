/*
 * Runs stored procedure QP_web_IPtypeDetail for a paged detail list after copying the btypeid,
 * ptypeid, etypeid and btypeid1 filters into the chv-prefixed names the procedure reads. The query
 * ignores the supplied dbHelper, and the grid sums quantity, tax, insurance, cost and margin.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class IPtypeDetailBaseSource : XWDbPagerDataSource
    {
        public IPtypeDetailBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;          
            queryParams["OperatorID"] = UserInfo.UserID;
            // These values are copied once, at construction, so later changes to btypeid and the
            // other filters do not reach the chv-prefixed keys.
            queryParams["chvBtypeID"] = queryParams["btypeid"];
            queryParams["chvPTypeID"] = queryParams["ptypeid"];
            queryParams["chvEtypeID"] = queryParams["etypeid"];
            queryParams["chvBtypeID1"] = queryParams["btypeid1"];
            queryParams["Virtual"] = queryParams["Virtual"]; 
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_web_IPtypeDetail", queryParams);
            
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("Qty");
            items.Add("TaxTotal");
            items.Add("InsuranceTotal");
            items.Add("CostTotal");
            items.Add("Maoli");
        }
    }           
}
