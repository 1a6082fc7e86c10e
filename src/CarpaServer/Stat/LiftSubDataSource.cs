/*
 * Pages a query on the user's connection string through LiftSubHelper. After the join it relabels
 * rows whose ptypeid or etypeid is 00000 with fixed display text. It registers no summary columns.
 */
using Carpa.XiWa.Script;
using System;
using System.Data;
using Carpa.Web.Script;
namespace CarpaServer.Stat
{
    [Serializable]
    public class LiftSubDataSource : XWDbPagerDataSource
    {
        public LiftSubDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            // A null table is skipped. Otherwise every row is read, so the table must have
            // ptypeid, etypeid, ptypeid_usercode, ptypeid_fullname and etypeid_fullname columns,
            // or the DataRow indexers throw.
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row["ptypeid"].ToString().ToLower() == "00000")
                    {
                        row["ptypeid_usercode"] = "0";
                        // The text means "all products"; the etypeid case below sets "all
                        // handlers".
                        row["ptypeid_fullname"] = "全部商品";
                    }
                    if (row["etypeid"].ToString().ToLower() == "00000")
                    {
                        row["etypeid_fullname"] = "全部经手人";
                    }
                }
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            LiftSubHelper helper = new LiftSubHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
