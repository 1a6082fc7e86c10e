/*
 * Loads the bills that the current operator still has to audit into a paged grid, then works out
 * how each bill's total amount is shown. The constructor fills the query parameters once, either
 * from the default saved query scheme for the AuditingBillPlateInput report or, if none is saved,
 * from the system's default dates and empty filters. DoQuery passes those parameters to the
 * Web_QueryMeAuditingBill stored procedure. GetResultDataTable then gives each row a display
 * amount that is either the formatted total, the mask "****", or blank.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Auditing
{
    /// <summary>
    /// 票据审核日期数据源
    /// </summary>
    [Serializable()]
    public class AudtingBillGrid1DataSouce : XWDbPagerDataSource
    {


        public AudtingBillGrid1DataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            CarpaServer.SelectScheme.SaveAsSchemeService reSchmeSv = new CarpaServer.SelectScheme.SaveAsSchemeService();
            IHashObject param = new HashObject();
            param["reportname"] = "Auditing/AuditingBillPlateInput.gaml";
            param["schemeid"] = 0;
            param["isdefault"] = 1;
            param["inputtype"] = "";
            // An empty result from LoadDatasource means no scheme is saved, so the first branch
            // uses the defaults. Otherwise each filter is copied from the saved scheme.
            IHashObject reSchemData = reSchmeSv.LoadDatasource(param);
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["IfAudit"] = "0";
            // With no scheme, the range runs from the month processing date to the current date,
            // and every text filter is empty, so it does not narrow the result.
            if (reSchemData.Count == 0)
            {
                this.queryParams["StartDate"] = SysData.MonthProcDate;
                this.queryParams["EndDate"] = SysData.CruDate;
                this.queryParams["BillCode"] = "";
                this.queryParams["BillType"] = "";
                this.queryParams["Comment"] = "";
                this.queryParams["iscurrentauditing"] = false;//是否当前审核期间数据
                // The stypeid filter is kept only when SysData.IfSType is on. Otherwise it is
                // forced to empty in both branches.
                this.queryParams["stypeid"] = SysData.IfSType ? pageParams.GetValue<string>("stypeid", "") : "";
                this.queryParams["etypeid"] = "";
                this.queryParams["checke"] = "";
            }
            else
            {
                this.queryParams["StartDate"] = reSchemData["startdate"];
                this.queryParams["EndDate"] = reSchemData["enddate"];
                this.queryParams["BillCode"] = reSchemData["billcode"];
                this.queryParams["BillType"] = reSchemData["billtype"];
                this.queryParams["Comment"] = reSchemData["comment"];
                this.queryParams["stypeid"] = SysData.IfSType ? reSchemData.GetValue<string>("stypeid", "") : "";
                this.queryParams["etypeid"] = reSchemData.GetValue<string>("etypeid", "");
                this.queryParams["checke"] = reSchemData.GetValue<string>("etypeid", "");
                // A saved scheme without an iscurrentauditing key gets false, the same value the
                // no-scheme branch uses.
                if(!reSchemData.ContainsKey("iscurrentauditing"))
                    this.queryParams["iscurrentauditing"] =  false;//是否当前审核期间数据
                else
                    this.queryParams["iscurrentauditing"] = reSchemData["iscurrentauditing"];

            }
        }

        /// <summary>
        /// The dbHelper argument is not used. The procedure runs through AppUtilsFunction with the
        /// parameters collected in the constructor, and the rows are post-processed before paging.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return this.GetResultDataTable(AppUtilsFunction.ExecuteProcedure("Web_QueryMeAuditingBill", queryParams));
        }


        /// <summary>
        /// Adds ntotalmoney as a string column because a row may hold a formatted number, "****" or
        /// an empty string. The same table is changed in place and returned.
        /// </summary>
        public DataTable GetResultDataTable(DataTable dt)
        {
            Boolean IfPriceper = Limit.LIMIT_CHECKCOSTPRICE; //是否限制看单据进销价
            String billtype = "";
            dt.Columns.Add("ntotalmoney", typeof(string));

            foreach (DataRow dr in dt.Rows)
            {
                billtype = dr["billtype"].ToString();
                // When IfPriceper is false and the bill type is in the first list, the amount is
                // masked by default. For example, type "34" becomes "****", while type "11" with
                // costsale 0 shows its total.
                if (!IfPriceper && AppUtils.ListContains("34,6,145,17,21,57,144,146,147,157,161,173,174,188,201,202,301,400,401,404,11,402", billtype))
                {
                    // The second test is a substring check against the text "11,402", not a list
                    // lookup.
                    if (Convert.ToInt32(dr["costsale"]) == 0 && "11,402".IndexOf(dr["billtype"].ToString()) > -1)   //没有进销价的单据显示真正的的金额
                    {
                        if (AppUtils.ListContains("17,9,14,126,139", billtype))  //不显示金额的单据
                        {
                            dr["ntotalmoney"] = "";
                        }
                        else
                        {
                            dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);
                        }
                    }
                    else                                        //有进销价的单子不显示金额
                        dr["ntotalmoney"] = "****";
                }
                else
                {
                    // For every other row, types 17, 9, 14, 126 and 139 stay blank, and the rest
                    // show totalmoney formatted by FormatNumberZero with 2 as the decimal
                    // argument.
                    if (AppUtils.ListContains("17,9,14,126,139", billtype))  //不显示金额的单据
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
