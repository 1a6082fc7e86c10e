/*
 * Serves paged serial-number bill rows from the Gp_QuerySerialBill stored procedure on the current
 * user's connection. The constructor runs six filter keys through CheckSetValue with empty-string
 * values and sets OperatorID. DoQuery sends those parameters to the procedure, DoAfterJoin blanks
 * ktypeid_fullname wherever ktypeid is "10000", and no summary totals are added.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Serial
{
    /// <summary>
    /// 序列号管理
    /// </summary>
    [Serializable]
    public class SerialGzDataSource : XWDbPagerDataSource
    {
        public SerialGzDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("etypeid", "");
            this.queryParams.CheckSetValue("dtypeid", "");
            this.queryParams.CheckSetValue("stypeid", "");
            this.queryParams.CheckSetValue("dealbtypeid", "");
            this.queryParams.CheckSetValue("ktypeid", "");
            this.queryParams.CheckSetValue("ptypeid", "");
            // Assigned every time, so any OperatorID the caller supplied is replaced by the
            // current user's ID.
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Gp_QuerySerialBill", this.queryParams);
        }

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row["ktypeid"].ToString() == "10000") row["ktypeid_fullname"] = "";
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
		{
		}

    }
}
