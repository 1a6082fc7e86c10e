/*
 * Runs the stored procedure Web_PosAllotApplyQuery to list transfer request bills that match the
 * page's filters. It then adds a readable text for each bill's execution state. DoQuery binds
 * every filter as a named procedure parameter. GetResultTable adds the strbillexec column to the
 * returned table.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 调拨申请单数据
    /// </summary>
    [Serializable]
    public class PosAllotApplyPagerSource : XWDbPagerDataSource
    {
        public PosAllotApplyPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        /// <summary>
        /// Left empty, so the grid shows no totals for this list.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@operator", UserInfo.UserID);
            // A missing date filter is passed as null.
            dbHelper.AddParameter("@billdatestart", queryParams.GetValue<DateTime?>("billdatestart", default(DateTime?)));
            dbHelper.AddParameter("@billdateend", queryParams.GetValue<DateTime?>("billdateend", default(DateTime?)));
            dbHelper.AddParameter("@stypeid", queryParams.GetValue<string>("stypeid"));
            dbHelper.AddParameter("@ptypeidstr",queryParams.GetValue<string>("ptypeidstr"));
            dbHelper.AddParameter("@etypeid", queryParams.GetValue<string>("etypeid"));
            dbHelper.AddParameter("@ktypeid", queryParams.GetValue<string>("ktypeid"));
            dbHelper.AddParameter("@ktypeidin", queryParams.GetValue<string>("ktypeidin"));
            dbHelper.AddParameter("@billstate", queryParams.GetValue<string>("billstate"));
            dbHelper.AddParameter("@billover", queryParams.GetValue<string>("billover"));
            dbHelper.AddParameter("@billexec", queryParams.GetValue<string>("billexec"));

            return GetResultTable(dbHelper.ExecuteProcedure("Web_PosAllotApplyQuery"));
        }
        
        private DataTable GetResultTable(DataTable dt)
        {
            // Holds display text for billexec. Codes 1 to 3 map to finished, referenced but not
            // finished, and not referenced.
            dt.Columns.Add("strbillexec", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                // Any code other than 1, 2 or 3 leaves strbillexec empty.
                switch (Convert.ToInt32(row["billexec"]))
                {
                    case 1 : row["strbillexec"] = "已完成";
                        break;
                    case 2: row["strbillexec"] = "已引用未完成";
                        break;
                    case 3: row["strbillexec"] = "未引用";
                        break;
                }
            }
            return dt;
        }
    }
}
