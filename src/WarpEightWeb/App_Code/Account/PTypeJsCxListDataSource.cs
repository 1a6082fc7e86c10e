/*
 * Produces the goods arrears summary for a paged grid through Web_QueryGoodCompleteTotal. The
 * constructor copies page fields onto the names the procedure reads (btypeid, ntype, billtypes,
 * isinclueinit) and fixes the ordering to bill date ascending. DoQuery first tries the report
 * switch path for a program id chosen by the query type, and falls back to running the procedure
 * directly.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    /// <summary>
    /// 报表统计-->往来汇总表-->商品欠款统计表
    /// </summary>
    [Serializable]
    public class PTypeJsCxListDataSource : XWDbPagerDataSource
    {
        public PTypeJsCxListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams.setDefaultValue("ptypeid", UserInfo.PublicManPty);
            queryParams["GBTypeId"] = this.queryParams["btypeid"];
            this.queryParams["QueryType"] = this.queryParams["ntype"];
            this.queryParams["BillTypeId"] = this.queryParams["billtypes"];
            this.queryParams["OrderField"] = "BillDate";
            this.queryParams["OrderType"] = "ASC";
            // The boolean page flag is turned into 1 or 0 for the procedure.
            this.queryParams["IncludeInit"] = this.queryParams.GetValue<bool>("isinclueinit") ? 1 : 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A QueryType of 0 picks C04006; any other value picks C04007.
            string iProgId = this.queryParams.GetValue<int>("QueryType") == 0 ? "C04006" : "C04007";
            bool fromServer = false;
            DataTable result = null;
            try
            {
                // The direct procedure call below is used when the switch is off, when the switch
                // path throws, or when it returns null.
                if (CarpaServer.Help.ReportSwitchHelper.Switch(iProgId))
                    result = CarpaServer.Help.ReportSwitchHelper.Exec(iProgId,
                        "Web_QueryGoodCompleteTotal", queryParams, true);
                else
                    fromServer = true;
            }
            catch
            {
                fromServer = true;
            }
            //如果转服务端执行则重新调用
            if (fromServer || result == null)
                return AppUtilsFunction.ExecuteProcedure("Web_QueryGoodCompleteTotal", this.queryParams);
            else
                return result;

        }



        public override void AddSummaryItems(SummaryItemCollection items)
        {

            items.Add("qty");
            items.Add("completegoodqty");
            items.Add("uncompletegoodqty");
            items.Add("total");
            items.Add("completetotal");
            items.Add("uncompletetotal");
            // The three n-prefixed columns are summed when cid is nonzero or when
            // SysData.IsForeignCurrency is false.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("ntotal");
                items.Add("ncompletetotal");
                items.Add("nuncompletetotal");
            }
        }



    }


}
