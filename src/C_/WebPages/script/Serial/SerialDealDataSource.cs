/*
 * Runs a paged query through SerialDealDataSourceHelper after resetting the search keys in
 * queryParams, then blanks ktypeid_fullname on rows with one fixed ktypeid.
 */
namespace CarpaServer.Serial
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    [Serializable]
    public class SerialDealDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Search fields are reset to empty or 0 on every construction, replacing caller values,
        /// while the three comment keys go through CheckSetValue instead.
        /// </summary>
        public SerialDealDataSource(IHashObject pageParams)
          : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["serial"] = "";
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["searchmode"] = 0;
            this.queryParams["ismode"] = 0;
            this.queryParams["jtypeid"] = "";
            this.queryParams["user"] = "";
            this.queryParams["note"] = "";
            this.queryParams["showalluser"] = 0;
            this.queryParams["bname"] = "";
            this.queryParams["jname"] = "";
            this.queryParams["tablename"] = "";
            this.queryParams.CheckSetValue<object>("comment1", "");
            this.queryParams.CheckSetValue<object>("comment2", "");
            this.queryParams.CheckSetValue<object>("comment3", "");
        }

        /// <summary>
        /// Left empty, so no columns are registered for summing.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                // Only rows whose ktypeid is "10000" are changed.
                if (row["ktypeid"].ToString() == "10000")
                    row["ktypeid_fullname"] = "";
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper gets the dbHelper passed to DoQuery and the reset queryParams.
            SerialDealDataSourceHelper dealDataSourceHelper = new SerialDealDataSourceHelper(dbHelper);
            return dealDataSourceHelper.DoQuery(this.queryParams);
        }
    }
}
