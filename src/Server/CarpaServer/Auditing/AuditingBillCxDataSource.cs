/*
 * Pages bill auditing rows from the Gp_BillAuditingQuery procedure and adds a text column derived
 * from each row's integer auditingtype. It sums billcount in the footer.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Linq.Properties;
using CarpaServer.Utils;

namespace CarpaServer.Auditing
{
    [Serializable]
    public class AuditingBillCxDataSource : XWDbPagerDataSource
    {
        public AuditingBillCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // These filters are reset to blanks, and IfAudit to 0, on every construction, so
            // values the caller set for them never reach the procedure.
            queryParams["ETypeID"] = "";
            queryParams["BillCode"] = "";
            queryParams["BillType"] = "";
            queryParams["Comment"] = "";
            queryParams["IfAudit"] = 0;
            queryParams["BTypeID"] = "";
            queryParams["KTypeID"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable result = AppUtilsFunction.ExecuteProcedure("Gp_BillAuditingQuery", queryParams);
            result.Columns.Add("nauditingtype", typeof(string));
            foreach (DataRow dr in result.Rows)
            {
                // Convert.ToInt32 accepts numeric or numeric-string values, but a DBNull in
                // auditingtype would throw InvalidCastException.
                dr["nauditingtype"] = AuditingUtils.CheckAuditType(Convert.ToInt32(dr["auditingtype"]));
            }
            return result;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("billcount");
        }
    }
}
