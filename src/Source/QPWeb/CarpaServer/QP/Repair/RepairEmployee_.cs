/*
 * Lists repair employee data by running the stored procedure Qp_QueryRepairEmployeeAnsiList. The
 * constructor always sets OperatorId to the current user, overriding any value the caller passed.
 * It names eight columns as summary items.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data.SqlClient;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairEmployeeAnsiListDataSource : XWDbPagerDataSource 
    {

        public RepairEmployeeAnsiListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        { 
            queryParams = pageParams;
            // This is written after the parameters are taken over, so a caller-supplied OperatorId
            // never reaches the procedure.
            queryParams["OperatorId"] = UserInfo.UserID;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairEmployeeAnsiList", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {

            // The first five names are summarised; the three P-prefixed names below pair with
            // DiscountTotal, CostTotal and ML.
            items.Add("StandardManHour");
            items.Add("CheckHour");
            items.Add("DiscountTotal");
            items.Add("CostTotal");
            items.Add("ML");

            items.Add("PDiscountTotal");
            items.Add("PCostTotal");
            items.Add("PML");


        }

    }
   

}
