/*
 * Provides paged data for a department receipt detail query. The constructor adds to the caller's
 * page-parameter hash a blank sort order, the merge flag from UserConfig.BtypeAll, the current
 * user and SysData.expensetoar. DoQuery runs Web_QueryMoneyDepartmentDetail through
 * AppUtilsFunction. It then zeroes the amounts of bill types 115 and 116. The summaries always add
 * the base money columns and add the n-prefixed ones only under a currency condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using Carpa.Web.Ajax;
using AppUtil = Carpa.Web.UI.PageUtil;
using Carpa.Web.Script;
using Carpa.Web.WebControls;
using CarpaServer;
using Carpa.XiWa.Script;
using Carpa.Web.WebAPI;
namespace CarpaServer.Account
{
    [Serializable]
    public class DepartmentHkDetailDataSource : XWDbPagerDataSource
    {
        public DepartmentHkDetailDataSource(IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["szOrderBy"] = "";
            // Gives "1" when BtypeAll is set and "0" otherwise.
            this.queryParams["ifUnite"] = (UserConfig.BtypeAll) ? "1" : "0";
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams["expensetoar"] = SysData.expensetoar;
        }

        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            int rtdigit = DigitConfig.GetRountDigit(DigitType.Total);
            DataTable localDs = AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyDepartmentDetail", this.queryParams);
            string type = "";
            foreach(DataRow dr in localDs.Rows)
            {
                type = dr["billtype"].ToString();
                // Rows whose bill type AppUtils.ListContains finds in "115,116" get totalmoney and
                // ntotalmoney set to "0". They still appear in the list but add nothing to those
                // two totals.
                if (AppUtils.ListContains("115,116", type))
                {
                    dr["totalmoney"] = "0";
                    dr["ntotalmoney"] = "0";
                }

            }
            return localDs;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
            items.Add("othertotal");
            items.Add("hk");
            items.Add("preferencemoney");
            items.Add("artotal");
            items.Add("aptotal");

            // The n-prefixed totals are added when a nonzero cid is given, or when foreign
            // currency is off. When foreign currency is on and cid is 0 or missing, only the base
            // columns are totalled.
            if(queryParams.GetValue<int>("cid",0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("ntotalmoney");
                items.Add("nothertotal");
                items.Add("nhk");
                items.Add("npreferencemoney");
                items.Add("nartotal");
                items.Add("naptotal");
            }
        }
    }
}
