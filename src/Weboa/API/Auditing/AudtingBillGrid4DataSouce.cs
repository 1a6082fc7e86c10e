/*
 * Loads the detail rows of one bill for the audit grid through the Web_GetAuditingBillDetail
 * procedure. It sets the current operator as OperatorId and gives billnumberid the value "0" and
 * billindextype the value "-1", then converts the date and audit-state values of qualifying rows.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Auditing
{
    /// <summary>
    /// 票据审核单据明细数据源
    /// </summary>
    [Serializable()]
    public class AudtingBillGrid4DataSouce : XWDbPagerDataSource
    {
        

        public AudtingBillGrid4DataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["billnumberid"] = "0";
            this.queryParams["billindextype"] = "-1";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable queryData = AppUtilsFunction.ExecuteProcedure("Web_GetAuditingBillDetail", queryParams);
            foreach (DataRow dr in queryData.Rows)
            {
                String billdate = dr["billdate"].ToString();
                string Audstate = dr["AudState"] == null ? "0" : dr["AudState"].ToString();
                // Only rows whose billdate text is non-empty and at most 10 characters long are
                // converted. Longer values keep both billdate and AudState as returned.
                if (!string.IsNullOrEmpty(billdate) && billdate.Length <= 10)
                {
                    dr["billdate"] = Convert.ToDateTime(billdate);
                    dr["AudState"] = Convert.ToBoolean(Audstate);
                }
            }
            return queryData;
        }
    }
}
