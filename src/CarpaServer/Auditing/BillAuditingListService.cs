/*
 * Serves the pending-audit bill page. Initialize puts two pager data sources, the IfSType switch
 * and the bill type list into Context. Three web methods read or change the AuditingBill row of
 * one bill. The pending-list data source takes its filters from the user's default saved scheme
 * when one loads, and otherwise from system dates and blanks. It then runs a stored procedure and
 * adds a display amount column and an audit status column to each row. The constructor keeps the
 * PageParams object itself as its queryParams, so both data sources and the page share one
 * parameter object.
 */
using System;
using System.Text;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.SelectScheme;

namespace CarpaServer.Auditing
{
    /// <summary>
    /// 待审核单据.
    /// </summary>
    [NeedLogin]
    public class BillAuditingListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The constructor writes OperatorId, IfAudit and the filter keys into PageParams. It
            // stores that same object, so any key set on PageParams after this line is also
            // visible to this source.
            Context["BillAuditingListGrid1DataSouce"] = new BillAuditingListGrid1DataSouce(PageParams);
            //已审核单据
            PageParams["isplatealready"] = "1";
            Context["AlreadyAudtingBillGrid4DataSouce"] = new AudtingBillGrid4DataSouce(PageParams);
            Context["ifstype"] = SysData.IfSType;

            Context["billTypes"] = AppUtils.GetBillTypeList();
        }
        /// <summary>
        /// 验证单据状态是否被变更
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <param name="billindextype"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public string getpostbillcheckeid(string billnumberid, string billindextype)
        {
            // The method returns the checke id of the first matching row only when it differs from
            // the current user. An empty result means no row was found, or the current user is the
            // checke. For example, a checke of "00012" with UserID "00012" returns "".
            string strbillcheckeid = string.Empty;

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", billnumberid);
                dbHelper.AddParameter("@billindextype", billindextype);
                // With INNER JOIN, a checke that has no employee row produces no row at all.
                // fullname is selected but never read.
                DataRow dr = dbHelper.ExecuteFirstRowSQL("select top 1 a.checke,e.fullname from dbo.AuditingBill a INNER JOIN employee e On a.checke = e.typeid where a.billnumberid = @billnumberid and a.billindextype = @billindextype");
                if (dr != null)
                {
                    if (UserInfo.UserID != dr["checke"].ToString())
                    {
                        strbillcheckeid = dr["checke"].ToString();
                    }
                }

                return strbillcheckeid;
            }
        }

        /// <summary>
        /// 获取单据的审核状态
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <param name="billindextype"></param>
        /// <returns>2 是已经审核通过的状态</returns>
        [WebMethod]
        public int GetIsAuditing(int billnumberid, string billindextype)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT IfAudit as isaudit FROM AuditingBill where BillNumberID=@BillNumberID and billindextype=@billindextype");
                db.AddParameter("@BillNumberID", billnumberid);
                db.AddParameter("@billindextype", billindextype);
                IHashObject dr = db.SelectFirstRow(sb.ToString());
                // A bill with no AuditingBill row is reported as 2, the value the summary marks as
                // approved.
                return dr == null ? 2 : dr.GetValue<int>("isaudit");
            }
        }


        /// <summary>
        /// 撤销自身发起的审核(只限审核中)
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        [WebMethod]
        public int WithdrawAudit(int billnumberid)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                StringBuilder sb = new StringBuilder();
                // The batch deletes the header only while the bill has no AuditingBillDetail row,
                // and then returns status 0. Otherwise it deletes nothing and returns -1. The
                // delete matches on BillNumberID alone, with no billindextype condition.
                sb.Append("IF NOT EXISTS(SELECT BillNumberID FROM AuditingBillDetail WHERE BillNumberID = @BillNumberID) ");
                sb.Append("BEGIN DELETE AuditingBill WHERE BillNumberID = @BillNumberID SELECT 0 Status  END ELSE SELECT -1 status ");

                db.AddParameter("@BillNumberID", billnumberid);
                IHashObject dr = db.SelectFirstRow(sb.ToString());
                return dr.GetValue<int>("status", 0);
            }

        }



    }

    /// <summary>
    /// 待审核的单据
    /// </summary>
    [Serializable]
    public class BillAuditingListGrid1DataSouce : XWDbPagerDataSource
    {
        /// <summary>
        /// The constructor loads the default scheme of the AuditingBillPlateAlreadyInput report. An
        /// empty result falls back to the month processing date through the current date with blank
        /// filters. OperatorId and IfAudit 9 are set in both cases.
        /// </summary>
        public BillAuditingListGrid1DataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            this.queryParams = pageParams;

            SaveAsSchemeService saveAsScheme = new SaveAsSchemeService();
            IHashObject hashObject = new HashObject();
            hashObject["reportname"] = "Auditing" + "/" + "AuditingBillPlateAlreadyInput.gaml";
            hashObject["schemeid"] = 0;
            hashObject["isdefault"] = 1;
            hashObject["inputtype"] = "";
            IHashObject hashObjectlb = saveAsScheme.LoadDatasource(hashObject);

            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["IfAudit"] = "9"; //待审核
            if (hashObjectlb.Count == 0)
            {

                queryParams["StartDate"] = SysData.MonthProcDate;
                queryParams["EndDate"] = SysData.CruDate;
                queryParams["BillCode"] = "";
                queryParams["BillType"] = "";
                queryParams["Comment"] = "";
                queryParams["iscurrentauditing"] = false;
                // stypeid is passed only when the IfSType switch is on; otherwise it is blanked
                // and no stype filter reaches the procedure.
                queryParams["stypeid"] = SysData.IfSType ? pageParams.GetValue<string>("stypeid", "") : "";
                queryParams["etypeid"] = "";
                queryParams["checke"] = ""; ;
            }
            else
            {
                queryParams["StartDate"] = hashObjectlb["startdate"];
                queryParams["EndDate"] = hashObjectlb["enddate"];
                queryParams["BillCode"] = hashObjectlb["billcode"];
                queryParams["BillType"] = hashObjectlb["billtype"];
                queryParams["Comment"] = hashObjectlb["comment"];
                queryParams["stypeid"] = SysData.IfSType ? hashObjectlb.GetValue<string>("stypeid", "") : "";
                queryParams["etypeid"] = hashObjectlb.GetValue<string>("etypeid", "");
                queryParams["checke"] = hashObjectlb.GetValue<string>("etypeid", "");
                // A scheme saved without iscurrentauditing still sends false, so the procedure
                // always receives the key.
                if (!hashObjectlb.ContainsKey("iscurrentauditing"))
                    queryParams["iscurrentauditing"] = false;
                else
                    queryParams["iscurrentauditing"] = hashObjectlb["iscurrentauditing"];
            }
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The procedure result is post-processed row by row before the pager sees it.
            return GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryMeSubmitAuditingBill", queryParams));
        }

        public DataTable GetResultDataTable(DataTable dt)
        {
            // When LIMIT_CHECKCOSTPRICE is false, bills whose type is in the long list show
            // "****", except the branch for costsale 0 with a type text found inside "11,402". All
            // other rows show totalmoney to two places, or a blank for types 17, 9, 14, 126 and
            // 139. For example, type 34 shows "****" with the flag false and the formatted
            // totalmoney with it true.
            bool limitcheckcostprice = Limit.LIMIT_CHECKCOSTPRICE;
            string strbilltype = "";
            dt.Columns.Add("ntotalmoney", typeof(string));
            dt.Columns.Add("auditStatus", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                strbilltype = dr["billtype"].ToString();
                if (!limitcheckcostprice && AppUtils.ListContains("34,6,145,17,21,57,144,146,147,157,161,173,174,188,201,202,301,400,401,404,11,402", strbilltype))
                {
                    if (Convert.ToInt32(dr["costsale"]) == 0 && "11,402".IndexOf(dr["billtype"].ToString()) > -1)
                    {
                        if (AppUtils.ListContains("17,9,14,126,139", strbilltype))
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
                    if (AppUtils.ListContains("17,9,14,126,139", strbilltype))
                    {
                        dr["ntotalmoney"] = "";
                    }
                    else
                    {
                        dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);
                    }
                }

                // The raw ifAudit integer is replaced by display text for the auditStatus column.
                int ifAudit = Convert.ToInt32(dr["ifAudit"]);
                dr["auditStatus"] = AuditStrValue(ifAudit);
            }
            return dt;
        }
        /// <summary>
        /// 根据状态返回对应显示值
        /// </summary>
        /// <param name="statusValue"></param>
        /// <returns></returns>
        private string AuditStrValue(Int32 statusValue)
        {
            // Only -1, 0, 1 and 2 have labels; any other value shows as an empty string.
            switch (statusValue)
            {
                case -1:
                    return "审核不通过"; //一个审批人不同意
                case 0:
                    return "待 审 核";
                case 1:
                    return "审核通过";
                case 2:
                    return "无需审核";
                default:
                    return "";
            }
        }
    }
}
