/*
 * Runs a stored procedure for other-in/out bill detail rows, feeding it the caller's page
 * parameters plus the current operator and a reporting flag, and asks the pager to total the
 * in/out quantity and amount columns. The constructor fills the parameter set once, and each later
 * query reads that same set.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.OtherInOutBill
{
    [Serializable]
    public class OtherInBillDetailDataSource : XWDbPagerDataSource
    {
        public OtherInBillDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The incoming parameter object is reused, not copied, so the keys written below are
            // also visible to the caller.
            queryParams = pageParams;

            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["BillType"] = pageParams.GetValue<string>("billtype");
            queryParams["stypeid"] = pageParams["stypeid"].ToString();
            queryParams["dealbtypeid"] = pageParams["dealbtypeid"].ToString();
            queryParams["dtypeid"] = pageParams["dtypeid"].ToString();
            queryParams["ktypeid"] = pageParams["ktypeid"].ToString();
            // A null or empty employee id is stored as an empty string.
            queryParams["EtypeId"] = string.IsNullOrEmpty(pageParams.GetValue<string>("etypeid")) ? "" : pageParams.GetValue<string>("etypeid");
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Stored as 0 or 1 just before each call, so every query passes the pager's current
            // reporting state to the procedure.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return dbHelper.ExecuteProcedure("Web_QueryOtherInOrOutBillDetail", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("inqty");
            items.Add("outqty");
            items.Add("intotal");
            items.Add("outtotal");

        }
    }
}
