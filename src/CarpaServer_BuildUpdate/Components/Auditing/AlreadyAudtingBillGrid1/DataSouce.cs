/*
 * Supplies the grid of bills the current operator has already audited. The constructor reads the
 * saved default query scheme for the audited-bill report and fills the search parameters from it.
 * If no scheme is saved, it uses defaults that run from the month process date to the current
 * date. DoQuery passes these parameters to Web_QueryMeAlreadyAuditingBill. GetResultDataTable then
 * adds a display-only amount column that is formatted, blank or masked according to bill type and
 * the cost price permission.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer.SelectScheme;

namespace CarpaServer.Auditing
{
    /// <summary>
    /// AlreadyAudtingBillGrid1DataSouce 的数据源。
    /// </summary>
    [Serializable]
    public class AlreadyAudtingBillGrid1DataSouce : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数，包括初始化控件数据源等初始化事项
        /// </summary>
        /// <param name="pageParams">传入此数据源的页面信息</param>
        public AlreadyAudtingBillGrid1DataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // The scheme lookup uses the report path, scheme 0 and the default flag. An empty
            // result means the user has no saved default.
            SaveAsSchemeService services = new SaveAsSchemeService();
            IHashObject param = new HashObject();
            param["reportname"] = "Auditing/AuditingBillPlateAlreadyInput.gaml";
            param["schemeid"] = 0;
            param["isdefault"] = 1;
            param["inputtype"] = "";
            IHashObject dds = services.LoadDatasource(param);

            // queryParams refers to the same object as pageParams, so these writes also change the
            // caller's parameters.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["IfAudit"] = "1";
            if (dds.Count == 0)
            {
                queryParams["StartDate"] = SysData.MonthProcDate;
                queryParams["EndDate"] = SysData.CruDate;
                queryParams["BillCode"] = "";
                queryParams["BillType"] = "";
                queryParams["Comment"] = "";
                queryParams["iscurrentauditing"] = false;
                // The store type filter applies only when SysData.IfSType is set. Otherwise it
                // stays empty.
                queryParams["stypeid"] = SysData.IfSType ? pageParams.GetValue<string>("stypeid", "") : "";
                queryParams["etypeid"] = "";
                queryParams["checke"] = "";
            }
            else
            {
                queryParams["StartDate"] = dds["startdate"];
                queryParams["EndDate"] = dds["enddate"];
                queryParams["BillCode"] = dds["billcode"];
                queryParams["BillType"] = dds["billtype"];
                queryParams["Comment"] = dds["comment"];
                queryParams["stypeid"] = SysData.IfSType ? dds.GetValue<string>("stypeid", "") : "";
                queryParams["etypeid"] = dds.GetValue<string>("etypeid", "");
                queryParams["checke"] = dds.GetValue<string>("etypeid", "");
                // A saved scheme without this key falls back to false.
                if (!dds.ContainsKey("iscurrentauditing"))
                    queryParams["iscurrentauditing"] = false;
                else
                    queryParams["iscurrentauditing"] = dds["iscurrentauditing"];
            }
        }

        /// <summary>
        /// 取数逻辑，缺省的情况下将整个表复制到数据集中，默认实现适合一般控件的数据源查询，复杂应用（例如查询中旧的查询参数会影响到新的查询条件）的数据源最好自行执行查询取数
        /// </summary>
        /// <param name="dbHelper">数据库助手，用于执行查询。不要主动调用AddParameter方法清除queryParams赋予的各种参数</param>
        /// <returns>返回 content 的内容是查询条件的数据表</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryMeAlreadyAuditingBill", queryParams));
        }

        public DataTable GetResultDataTable(DataTable dt)
        {
            // When the cost price permission is false, amounts for the listed bill types are
            // hidden.
            bool fixx = Limit.LIMIT_CHECKCOSTPRICE;
            string temps = "";

            // Adding the column fails if the table already has one named ntotalmoney, so the
            // method expects a table it has not processed before.
            dt.Columns.Add("ntotalmoney", typeof(String));
            //金额权限
            foreach (DataRow dr in dt.Rows)
            {
                temps = dr["billtype"].ToString();
                // Example: with the permission off, billtype "6" is in the list. Its costsale
                // check fails unless billtype text appears in "11,402", so it shows "****".
                if ((!fixx) && AppUtils.ListContains("34,6,145,17,21,57,144,146,147,157,161,173,174,188,201,202,301,400,401,404,11,402", temps))
                {
                    // The bill type is matched as a substring of "11,402". A bill of type 11 or
                    // 402 with costsale 0 shows its total formatted to two decimals.
                    if ((Convert.ToInt32(dr["costsale"]) == 0) && ("11,402".IndexOf(dr["billtype"].ToString()) > -1))
                    {
                        if (AppUtils.ListContains("17,9,14,126,139", temps))
                        {
                            dr["ntotalmoney"] = "";
                        }
                        else
                        {
                            dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);//验证进销价显示总金额
                        }
                    }
                    else
                        dr["ntotalmoney"] = "****";
                }
                else
                {
                    // Bill types 17, 9, 14, 126 and 139 show no amount. All others show totalmoney
                    // formatted to two decimals.
                    if (AppUtils.ListContains("17,9,14,126,139", temps))
                    {
                        dr["ntotalmoney"] = "";
                    }
                    else
                    {
                        dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);
                    }
                }
            }
            return dt;
        }
    }
}
