/*
 * Serves the page for reversing bills that have already been checked. Initialize puts into Context
 * the two grid data sources, the branch-type flag and the bill-type list. GetIsAuditing reports
 * one bill's stored audit flag. AuditingBillMeKnowGrid1DataSouce fills its query parameters when
 * it is constructed: from the user's saved default scheme for the plate-already input report if
 * one exists, and from fixed defaults otherwise. Each query runs the Web_QueryAuditingBillMeKnow
 * procedure with those parameters, then adds an ntotalmoney text column whose content depends on
 * the cost-price right and the bill type.
 */
using Carpa.Web.Ajax;
using CarpaServer.SelectScheme;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using NPOI.Util;
using System;
using System.Data;

namespace CarpaServer.Auditing
{
    [NeedLogin]
    public class AuditingBillMeKnowService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // 初始化明细表格
            this.Context["AuditingBillMeKnowGrid1DataSouce"] = new AuditingBillMeKnowGrid1DataSouce(PageParams);
            
            // This flag is set after the reverse-audit source is built and before the
            // serial-number source, so only the second constructor can read it when it runs.
            PageParams["isplatealready"] = "1"; // 单据已核

            this.Context["AudtingBillGrid4DataSouce"] = new AudtingBillGrid4DataSouce(PageParams); // 序列号查询

            Context["ifstype"] = SysData.IfSType;

            Context["billTypes"] = AppUtils.GetBillTypeList();
        }

        [WebMethod]
        public int GetIsAuditing(int billnumberid, string billindextype)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                strSql.Append("SELECT IfAudit as isaudit FROM AuditingBill where BillNumberID=@BillNumberID and billindextype=@billindextype");
                dbHelper.AddParameter("@BillNumberID", billnumberid);
                dbHelper.AddParameter("@billindextype", billindextype);
                var row = dbHelper.SelectFirstRow(strSql.ToString());
                // Returns 2 when no AuditingBill row matches both the bill number and the index
                // type; otherwise the stored IfAudit value is read as an int.
                if (row == null) return 2;
                return row.GetValue<int>("isaudit");
            }
        }
    }

    /// <summary>
    /// 单据反核查询
    /// </summary>
    [Serializable]
    public class AuditingBillMeKnowGrid1DataSouce : XWDbPagerDataSource
    {
        public AuditingBillMeKnowGrid1DataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the pageParams object passed in, so the values written below
            // land in that object.
            this.queryParams = pageParams;
            SaveAsSchemeService ser = new SaveAsSchemeService();
            IHashObject param = new HashObject();
            param["reportname"] = "Auditing/AuditingBillPlateAlreadyInput.gaml";
            param["schemeid"] = 0;
            param["isdefault"] = 1;
            param["inputtype"] = "";
            // Asks for the default scheme (schemeid 0, isdefault 1) of the input report; an empty
            // result means no scheme is saved, and the defaults below are used.
            var scheme = ser.LoadDatasource(param);
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["IfAudit"] = "9"; // 已经单据核对
            if(scheme.Count == 0) {
                queryParams["StartDate"] = SysData.MonthProcDate;
                queryParams["EndDate"] = SysData.CruDate;
                queryParams["BillCode"] = "";
                queryParams["BillType"] = "";
                queryParams["Comment"] = "";
                queryParams["iscurrentauditing"] = false;
                // The branch id from the page is kept only when branch types are in use; otherwise
                // the filter is blank.
                queryParams["stypeid"] = SysData.IfSType ? pageParams.GetValue("stypeid", "") : "";
                queryParams["etypeid"] = "";
                queryParams["checke"] = "";
            }
            else {
                queryParams["StartDate"] = scheme["startdate"];
                queryParams["EndDate"] = scheme["enddate"];
                queryParams["BillCode"] = scheme["billcode"];
                queryParams["BillType"] = scheme["billtype"];
                queryParams["Comment"] = scheme["comment"];
                queryParams["stypeid"] = SysData.IfSType ? scheme.GetValue<string>("stypeid", "") : "";
                queryParams["etypeid"] = scheme.GetValue<string>("etypeid", "");
                queryParams["checke"] = scheme.GetValue<string>("etypeid", "");
                // A scheme without this key falls back to false.
                if (!scheme.ContainsKey("iscurrentauditing")) queryParams["iscurrentauditing"] = false;
                else queryParams["iscurrentauditing"] = scheme["iscurrentauditing"];
            }
        }
        /// <summary>
        /// The procedure's table goes straight into GetResultDataTable, so every result carries the
        /// ntotalmoney column.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryAuditingBillMeKnow", queryParams)); // 单据反核查询
        }
        public DataTable GetResultDataTable(DataTable dt)
        {
            //值为0时是不显示成本的密文，1为显示
            bool limit = Limit.LIMIT_CHECKCOSTPRICE;
            string BillType = "";
            // ntotalmoney is text so that it can hold a formatted number, "****" or an empty
            // string.
            dt.Columns.Add("ntotalmoney", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                BillType = dr["billtype"].ToString();
                // Without the cost-price right, bills of these types have their amount masked,
                // except in the case checked next.
                if (!limit && AppUtils.ListContains("34,6,145,17,21,57,144,146,147,157,161,173,174,188,201,202,301,400,401,404,11,402", BillType))
                {
                    // Types 11 and 402 with costsale 0 still show their amount, formatted to two
                    // decimals.
                    if (Convert.ToInt32(dr["costsale"]) == 0 && "11,402".IndexOf(dr["billtype"].ToString()) > -1)//控制参数可见的单据是否显示总金额
                    {
                        //盘点单或盘亏单 如果查看权限是控制之前的单则看总金额
                        if (AppUtils.ListContains("17,9,14,126,139", BillType))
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
                    // This branch covers users with the right and types outside the list: these
                    // five types show blank, and all others show totalmoney through
                    // FormatNumberZero with two decimals.
                    if (AppUtils.ListContains("17,9,14,126,139", BillType))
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
