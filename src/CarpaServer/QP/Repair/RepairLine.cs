/*
 * Builds a pager data source for the QP_web_RepairLine procedure, copying the lowercase type
 * filters into chv-prefixed keys and asking the grid to total four result columns.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairLineBaseSource : XWDbPagerDataSource
    {
        public RepairLineBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Any OperatorID sent by the caller is overwritten with the logged-in user.
            queryParams["OperatorID"] = UserInfo.UserID;            
            // The lowercase keys stay in the table beside their chv-prefixed copies, so the
            // procedure receives both forms.
            queryParams["chvDtypeID"] = queryParams["dtypeid"];
            queryParams["chvEtypeID"] = queryParams["etypeid"];
            queryParams["chvBtypeID"] = queryParams["btypeid"];
            queryParams["chvKtypeID"] = queryParams["ktypeid"];
            queryParams["chvPTypeID"] = queryParams["ptypeid"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_web_RepairLine", queryParams);
        }

        /// <summary>
        /// The grid's summary row totals these four columns of the procedure result.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("Qty");
            items.Add("TaxTotal");
            items.Add("CostTotal");
            items.Add("Maoli");
        }
    }    
}
