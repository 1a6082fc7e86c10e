/*
 * Maps an audit-mode number to its label. It also asks two stored procedures, on the caller's
 * helper, how the logged-in operator stands toward a bill type or a single bill. Both procedure
 * calls pass the logged-in user as @etypeid.
 */
using Carpa.Web.Script;

namespace CarpaServer.Auditing
{
    /// <summary>
    /// 单据审核
    /// </summary>
    public static class AuditingUtils
    {
        /// <summary>审核流程的审核方式（AuditingFlowSet 的 AuditingType）：0 逐级审核，1 会签审核，2 任一审核</summary>
        public static string CheckAuditType(int auditingType)
        {
            switch (auditingType)
            {
                case 0: return "逐级审核";
                case 1: return "会签审核";
                case 2: return "任一审核";
                // Any number other than 0, 1 or 2 yields an empty label rather than an error.
                default: return string.Empty;
            }
        }

        /// <summary>当前操作员是该单据类型的特殊审核人（Gp_IsSpecialAuditer 返回 1）</summary>
        public static bool IsSpecialAuditer(DbHelper dbHelper, int billType)
        {
            dbHelper.AddParameter("@billtype", billType);
            dbHelper.AddParameter("@etypeid", UserInfo.UserID);
            // Any return value other than 1 counts as not special, 0 included.
            return dbHelper.ExecuteReturnValueProcedure("Gp_IsSpecialAuditer") == 1;
        }

        /// <summary>该单据对当前操作员的审核状态（Gp_CheckBillIsCheckedForOperatorCx 的返回值）：0 不通过，1 通过，2 待审核，3 无审核权限</summary>
        public static int CheckBillIsCheckedForOperatorCx(DbHelper dbHelper, int billNumberId, int billType)
        {
            dbHelper.AddParameter("@billnumberid", billNumberId);
            dbHelper.AddParameter("@billtype", billType);
            dbHelper.AddParameter("@etypeid", UserInfo.UserID);
            // The procedure's return value is passed back as it is, with no mapping.
            return dbHelper.ExecuteReturnValueProcedure("Gp_CheckBillIsCheckedForOperatorCx");
        }
    }
}
