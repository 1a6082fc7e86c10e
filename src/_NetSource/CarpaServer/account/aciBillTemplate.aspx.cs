/*
 * A paged data source that lists rows of Ac_Auditing_Template for one bill type and stypeid,
 * ordered by UserCode. DoQuery builds parameterized SQL and runs it through the supplied dbHelper.
 */
using System;
using System.Data;
using System.Text;
using Carpa;
using Carpa.XiWa.Design;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.XiWa.WebForms;
using NPOI.SS.UserModel;
using AppUtils = CarpaServer.AppUtils;
using SysData = CarpaServer.SysData;
using AppUtilsImportExport = Enterprise.General.AppUtilsImportExport;
using Enterprise.General;
using ProductManage.ProductDispatch;
using CarpaServer.Utils;

namespace CarpaServer.Account
{
    [Serializable]
    public class BillAuditingTemplateDataSource : XWDbPagerDataSource
    {
        public BillAuditingTemplateDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // billtype is always set to "305" here, so any value from the page is overwritten.
            queryParams["billtype"] = "305";
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StringBuilder sbSql = new StringBuilder();
            // Values are bound as parameters instead of being joined into the SQL text.
            dbHelper.AddParameter("@billtype", queryParams["billtype"]);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            // Adds a [default] column that shows '是' when isdefault=1 and '否' for any other value.
            sbSql.Append("SELECT *,case when isdefault=1 then '是' else '否' end as [default] FROM Ac_Auditing_Template WHERE BillType = @billtype AND Stypeid=@stypeid ");//只查对应的单据类型
            // The InOutType filter is added only for billtype "310", or for "57" when
            // SysData.IsInvoice is set. With the "305" from the constructor, neither case applies
            // unless billtype is changed afterwards.
            if (queryParams.GetValue<string>("billtype") == "310" ||
                (SysData.IsInvoice && queryParams.GetValue<string>("billtype") == "57"))
            {
                dbHelper.AddParameter("@inouttype", queryParams["inouttype"]);
                sbSql.Append(" AND InOutType=@inouttype");
            }
            sbSql.Append(" ORDER BY UserCode");

            return dbHelper.ExecuteSQL(sbSql.ToString());
        }
    }
}
