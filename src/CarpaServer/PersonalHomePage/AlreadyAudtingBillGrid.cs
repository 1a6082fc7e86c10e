///<remarks>
/// 二维报表-已经审批的单据列表
/// </remarks>
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.SmallDataObject;

namespace CarpaServer.PersonalHomePage
{
    /// <summary>
    /// 已经审批的单据列表.
    /// </summary>
    [Serializable]
    public class AlreadyAudtingBillGrid1DataSouce : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public AlreadyAudtingBillGrid1DataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // pageParams becomes the query parameter set. The stored procedure in DoQuery later
            // receives it together with all the values filled in below.
            queryParams = pageParams;

            //默认加载已经审批的单据列表方案
            CarpaServer.SelectScheme.SaveAsSchemeService srvSaveAsScheme = new CarpaServer.SelectScheme.SaveAsSchemeService();
            IHashObject requestPara = new HashObject();
            requestPara["reportname"] = "Auditing/AuditingBillPlateAlreadyInput.gaml";
            requestPara["schemeid"] = 0;
            requestPara["isdefault"] = 1;
            requestPara["inputtype"] = "";
            // Asks for the default saved scheme (schemeid 0, isdefault 1) of the already-audited
            // input report. An empty result means no default exists and sends the code into the
            // fallback branch.
            IHashObject defaultScheme = srvSaveAsScheme.LoadDatasource(requestPara);
            // Operator and audit flag are set whichever branch runs, so the procedure always
            // filters to the current user's audited bills.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["IfAudit"] = "1";	//此1非彼true
            #region 默认查询条件
            // Fallback defaults: dates run from SysData.MonthProcDate to SysData.CruDate, and
            // every text filter is empty.
            if (defaultScheme.Count == 0)
            {//没有加载到默认审批的方案
                //开始日期
                queryParams["StartDate"] = SysData.MonthProcDate;
                // 结束日期
                queryParams["EndDate"] = SysData.CruDate;
                // 单据编号
                queryParams["BillCode"] = "";
                // 单据类型
                queryParams["BillType"] = "";
                //备注
                queryParams["Comment"] = "";
                //是否连审
                queryParams["iscurrentauditing"] = false;
                //注意为[单据]
                queryParams["stypeid"] = SysData.IfSType ? pageParams.GetValue<string>("stypeid", "") : "";
                // With no scheme there is no employee or approver filter, so both stay empty.
                queryParams["etypeid"] = "";
                queryParams["checke"] = "";
                
            }
            else
            {
                // Scheme values are copied under the query's own key names, so the scheme's
                // lower-case keys map to the procedure's parameter names.
                queryParams["StartDate"] = defaultScheme["startdate"];
                queryParams["EndDate"] = defaultScheme["enddate"];
                queryParams["BillCode"] = defaultScheme["billcode"];
                queryParams["BillType"] = defaultScheme["billtype"];
                queryParams["Comment"] = defaultScheme["comment"];
                // The scheme's stypeid is used only when SysData.IfSType is on; otherwise the
                // filter is empty.
                queryParams["stypeid"] = SysData.IfSType ? defaultScheme.GetValue<string>("stypeid", "") : "";
                queryParams["etypeid"] = defaultScheme.GetValue<string>("etypeid", "");
                // This reads the etypeid key again, so in this branch checke always equals
                // etypeid.
                queryParams["checke"] = defaultScheme.GetValue<string>("etypeid", "");//默认[审批人] = [审核人]

                // A missing key falls back to false, so the procedure receives iscurrentauditing
                // in both branches.
                if (!defaultScheme.ContainsKey("iscurrentauditing"))
                    queryParams["iscurrentauditing"] = false;
                else
                    queryParams["iscurrentauditing"] = defaultScheme["iscurrentauditing"];  // 当前审批的单据
            }
            #endregion
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Runs the stored procedure with queryParams instead of using dbHelper, then masks
            // amounts through GetResultDataTable.
            return GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryMeAlreadyAuditingBill", queryParams));
        }




        /// <summary>
        /// Adds a string column ntotalmoney and fills it for each row from the cost-price
        /// permission and the bill type. The same table is returned, changed in place.
        /// </summary>
        public DataTable GetResultDataTable(DataTable dt)
        {
            bool IfPower = Limit.LIMIT_CHECKCOSTPRICE;
            string billtype = "";
            dt.Columns.Add("ntotalmoney", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                billtype = dr["billtype"].ToString();
                // Without cost-price permission, bill types in this list are masked. For example,
                // type 34 gets "****", while with permission it shows totalmoney to 2 decimals.
                if (!IfPower && AppUtils.ListContains("34,6,145,17,21,57,144,146,147,157,161,173,174,188,201,202,301,400,401,402,404,11", billtype))
                {
                    // The one exception to masking is a row whose costsale is 0 and whose bill
                    // type text is found within "11,402". Such a row shows its amount as a
                    // permitted row would.
                    if (Convert.ToInt32(dr["costsale"]) == 0 && "11,402".IndexOf(dr["billtype"].ToString()) > -1)
                    {
                        if (AppUtils.ListContains("17,9,14,126,139", billtype))
                        {
                            dr["ntotalmoney"] = "";
                        }
                        else
                        {
                            dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);
                        }
                    }
                    else
                        dr["ntotalmoney"] = "****";
                }
                else
                {
                    // Types 17, 9, 14, 126 and 139 always get a blank amount instead of a
                    // formatted one.
                    if (AppUtils.ListContains("17,9,14,126,139", billtype))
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
