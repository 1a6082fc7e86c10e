/*
 * Lists bills for financial audit, with display columns for the current operator. The constructor
 * fixes the filters and sort order before paging. DoQuery runs the Gp_BillAuditingQueryDetail
 * procedure, then for each row turns ifaudit into a bill state text and maps auditingtype through
 * AuditingUtils. It also works out a per-operator check state, which drives both the background
 * colour and the usercheckstate text.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Utils;

namespace CarpaServer.Auditing
{
    ///<summary>
    /// 财务审核单据查询明细
    ///</summary>
    [Serializable]
    public class AuditingBillCxDetailDataSource : XWDbPagerDataSource
    {
        public AuditingBillCxDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // These filters are overwritten rather than defaulted, so any caller values for
            // operator, employee, bill code and comment are discarded.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["etypeid"] = "";
            queryParams["billcode"] = "";
            queryParams["comment"] = "";
            queryParams["IfAudit"] = "0";   //待审核的
           
            queryParams["sortfield"] = "billdate";
            queryParams["sorttype"] = "1";
        }
       
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure runs through AppUtilsFunction, not the supplied dbHelper, which serves
            // only the per-row AuditingUtils checks.
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Gp_BillAuditingQueryDetail", queryParams);
            int CheckState = 3;
            string ifaudit = "";

            // Columns.Add throws if the procedure already returns a column with one of these
            // names.
            dt.Columns.Add("billstate", typeof(string));
            dt.Columns.Add("nauditingtype", typeof(string));
            dt.Columns.Add("usercheckstate", typeof(string));
            dt.Columns.Add("bgColor", typeof(string));

            foreach (DataRow dr in dt.Rows)
            {
                if (dr["ifaudit"].ToString().Trim() == "0")
                    dr["billstate"] = "待审核";
                else if (dr["ifaudit"].ToString().Trim() == "1")
                    dr["billstate"] = "审核通过";
                else
                    dr["billstate"] = "审核不通过";

                dr["nauditingtype"] = AuditingUtils.CheckAuditType(Convert.ToInt32(dr["auditingtype"]));


                // For a special auditor, the row's own ifaudit decides the state. For example,
                // "-1" gives CheckState 0 with a black background, whereas a 0 from the
                // per-operator lookup below gives red.
                if (AuditingUtils.IsSpecialAuditer(dbHelper,Convert.ToInt32(dr["billtype"].ToString())))
                {
                    ifaudit = dr["ifaudit"].ToString().Trim();
                    if (ifaudit == "1")
                        CheckState = 1;
                    else if (ifaudit == "-1")
                        CheckState = 0;
                    else
                        CheckState = 2;

                    if (dr["ifaudit"].ToString().Trim() == "1")
                        dr["bgColor"] = "green";
                    else
                        dr["bgColor"] = "black";

                }
                else
                {
                    //判断该单据对于该操作员是否已经审核了
                    CheckState = AuditingUtils.CheckBillIsCheckedForOperatorCx(dbHelper, Convert.ToInt32(dr["billnumberid"].ToString()), Convert.ToInt32(dr["billtype"].ToString()));

                    if (CheckState == 0)
                        dr["bgColor"] = "red";
                    else if (CheckState == 1)
                        dr["bgColor"] = "green";
                    else
                        dr["bgColor"] = "black";

                }

                // Both branches reassign CheckState for every row, so the initial 3 never carries
                // over. The no-permission text shows only when the lookup returns 3 or anything
                // outside 0 to 2.
                switch (CheckState)
                {
                    case 0:
                        dr["usercheckstate"] = "审核不通过";
                        break;
                    case 1:
                        dr["usercheckstate"] = "审核通过";
                        break;
                    case 2:
                        dr["usercheckstate"] = "待审核";
                        break;
                    case 3:
                        dr["usercheckstate"] = "无审核权限";
                        break;
                    default:
                        dr["usercheckstate"] = "无审核权限";
                        break;
                }
   

            }
            return dt;
        }

    }
}
